// Stand-in for Cinemachine's CinemachineVirtualCamera (not the real package): moves no camera, keeps what it follows and looks at.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }

        public Transform LookAt { get; set; }
    }
}
