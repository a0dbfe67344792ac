/*
 * Registers itself as the static MainCamera.Instance on Awake and recalculates the frustum planes
 * of Camera.main into Planes every frame.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class MainCamera : MonoBehaviour
{
    public Camera Camera;
    public static MainCamera Instance;
    public Plane[] Planes { get; private set; }

    private void Awake()
    {
        Camera = GetComponent<Camera>();
        Instance = this; 
    }

    private void Update()
    {
        Planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
    }

}
