/*
 * Keeps the starting rotation and re-applies it composed with the map rotation on UpdateRotation.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Quaternion Rotation;

    private void Start()
    {
        Rotation = transform.rotation;
        UpdateRotation();
    }

    public void UpdateRotation()
    {
        transform.rotation = MapData.Instance.MapRotationQuart * Rotation;
    }

}
