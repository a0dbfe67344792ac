// Stand-in for Unity's UnityEngine.RectTransform (not the real engine): a Transform for UI that also keeps its
// pivot and size; AddComponent<RectTransform>() replaces an object's plain Transform, as in Unity.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        private RectTransform()
        {
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }
    }
}
