/*
 * Spawns a camera rig from a prefab at this object's position when it starts, aims it at Target,
 * and destroys the rig when this object is destroyed.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    public PlayerCameraRig VirtualCameraPrefab;

    public PlayerCameraRig VirtualCamera { get; private set; }
    
    public Transform Target;

    void Start()
    {
        VirtualCamera = Instantiate<PlayerCameraRig>(VirtualCameraPrefab,transform.position,VirtualCameraPrefab.transform.rotation);
        // Needs a PlayerController on this object.
        VirtualCamera.SetPlayer(GetComponent<PlayerController>().PlayerID);
        
        VirtualCamera.StartTracking(Target);
    }
    private void OnDestroy()
    {
        if (VirtualCamera)
            Destroy(VirtualCamera.gameObject);
    }
}
