// Stand-in for Unity's UnityEngine.AI.NavMesh, NavMeshPath and NavMeshPathStatus (not the real engine): there is no
// baked mesh; every path is the straight line from start to end.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        /// <summary>A new path is invalid until a path is calculated into it.</summary>
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        /// <summary>A copy of the path's corner points, start first.</summary>
        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        internal void SetCorners(Vector3[] corners)
        {
            m_Corners = corners;
        }
    }

    public static class NavMesh
    {
        /// <summary>Fills path with the straight two-corner path from source to target; always complete.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetCorners(new[] { sourcePosition, targetPosition });
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
