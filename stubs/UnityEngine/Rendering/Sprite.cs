// Stand-in for Unity's UnityEngine.Sprite (not the real engine): an image asset with only a name; the host creates it with new.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
