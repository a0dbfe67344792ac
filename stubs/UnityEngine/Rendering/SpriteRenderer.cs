// Stand-in for Unity's UnityEngine.SpriteRenderer (not the real engine): draws nothing, keeps the sprite and colour it is given.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
