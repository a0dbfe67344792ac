// Stand-in for Unity's UnityEngine.Canvas (not the real engine): draws nothing; only enabled (from Behaviour) is used.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
