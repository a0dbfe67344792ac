/*
 * Orbit camera rig that follows Target. Each frame it reads camera axes from the player given to
 * SetPlayer, rotates the rig with pitch clamped, and places the virtual camera straight behind it
 * at a clamped distance. It then eases the rig toward the target. SetPlayer and StartTracking must
 * run before Update, since it reads InputPlayer and Target.
 */
using Cinemachine;
using Rewired;
using UnityEngine;

public class PlayerCameraRig : MonoBehaviour
{
    private int playerID;
    private Player InputPlayer;
    private int ActiveCamera;
    private float CameraDistance;
    [Header("References")]
    public Transform Target;
    public CinemachineVirtualCamera Camera;
    [Header("Rotation and zoom")]
    public float CameraSpeed;
    public float CameraZoomSpeed;
    public float CameraGamepadSpeed;
    public float CameraMinDistance;
    public float CameraMaxDistance;

    [Header("Position filter")]
    public AnimationCurve DeadzoneCurve;
    private Vector3 FilteredPosition;
    public float FilterFactor;

    // Use this for initialization
    public void Start()
    {
        // The starting distance comes from the camera's local z behind the rig, so a local z of -8
        // gives 8.
        CameraDistance = -Camera.transform.localPosition.z;
    }

    public void SetPlayer(int playerID)
    {
        this.playerID = playerID;
        InputPlayer = ReInput.players.GetPlayer(playerID);
    }

    public void StartTracking(Transform target)
    {
        Target = target;
        Camera.Follow = target;
        Camera.LookAt = target;
        FilteredPosition = target.position;
    }

    // Update is called once per frame
    void Update()
    {
        bool hasDirectionInput = false;
        float AxisX = 0f;
        float AxisY = 0f;
        float zoom = 0f;

        AxisX = InputPlayer.GetAxis("Move Camera Horizontal") * CameraGamepadSpeed;
        AxisY = InputPlayer.GetAxis("Move Camera Vertical") * CameraGamepadSpeed;
        // While MoveCamera is held, the cursor axes replace the gamepad axes rather than adding to
        // them, and the minion-choice axis zooms.
        if (InputPlayer.GetButton("MoveCamera"))
        {
            AxisX = InputPlayer.GetAxis("Cursor Horizontal") * CameraSpeed;
            AxisY = -InputPlayer.GetAxis("Cursor Vertical") * CameraSpeed;
            zoom = InputPlayer.GetAxis("Choose minion") * CameraZoomSpeed;
        }



        // Unscaled time keeps the camera moving while game time is paused.
        float deltaTime = Time.unscaledDeltaTime;

        var newRot = transform.rotation.eulerAngles;

        newRot.y += AxisX * deltaTime;
        newRot.x += AxisY * deltaTime;

        // Pitch is held between 10 and 85 degrees.
        newRot.x = Mathf.Clamp(newRot.x, 10, 85);

        transform.rotation = Quaternion.Euler(newRot);

        // For example, a distance of 8 with zoom 30 per second over 0.02 s becomes 8.6, then is
        // clamped to the min and max.
        CameraDistance = Mathf.Clamp(CameraDistance + zoom * deltaTime, CameraMinDistance, CameraMaxDistance);
        var CameraPos = Camera.transform.localPosition;
        CameraPos.z = -CameraDistance;
        CameraPos.x = 0;
        CameraPos.y = 0;
        Camera.transform.localPosition = CameraPos;

        if(Mathf.Abs(InputPlayer.GetAxis("Move Horizontal")) > 0.1f
            || Mathf.Abs(InputPlayer.GetAxis("Move Vertical")) > 0.1f)
        {
            hasDirectionInput = true;
        }

        // dist is measured before the rig moves and feeds the deadzone curve below.
        float dist = (transform.position - Target.position).magnitude;
        // Moves unscaledDeltaTime times FilterFactor of the gap toward the target; with
        // FilterFactor 5 at 0.02 s that is 10%.
        FilteredPosition = Vector3.Lerp(transform.position, Target.position, Time.unscaledDeltaTime * FilterFactor);

        if (hasDirectionInput)
        {
            transform.position = FilteredPosition;
        }
        else
        {
            // Without movement input, the rig takes only DeadzoneCurve(dist) of that step, and
            // Lerp clamps the curve value to 0 to 1. A curve near 0 at small distances keeps the
            // rig still until the target strays further.
            transform.position = Vector3.Lerp(transform.position, FilteredPosition, DeadzoneCurve.Evaluate(dist));
        }
    }
}
