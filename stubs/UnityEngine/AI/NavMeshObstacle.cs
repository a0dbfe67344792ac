// Stand-in for Unity's UnityEngine.AI.NavMeshObstacle (not the real engine): a plain component with enabled
// (from Behaviour); paths are straight, so it blocks nothing.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
