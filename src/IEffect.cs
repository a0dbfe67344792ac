using UnityEngine;

/// <summary>
/// A short visual effect (such as the click marker) that removes itself after LifeTime seconds.
/// </summary>
public class IEffect : MonoBehaviour
{
    public float LifeTime = 1f;

    void Start()
    {
        Destroy(gameObject, LifeTime);
    }
}
