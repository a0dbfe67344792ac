using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Fires OnReachedGoalWeight once when a PlayerController is found inside the box, then stops
/// checking.
/// </summary>
public class PlayerTriggerZone : MonoBehaviour {

    private static float CheckTime = 0.1f;

    public UnityEvent OnReachedGoalWeight;
    public LayerMask ObjectMask;

    private BoxCollider Box;

    // Start is called before the first frame update
    void Start() {
        this.Box = this.GetComponent<BoxCollider>();
        this.InvokeRepeating("CheckWeight", CheckTime, CheckTime);
    }

    public void CheckWeight() {

        // OverlapBox takes half extents, so half of Box.size tests the collider's own box.
        var HitColliders = Physics.OverlapBox(this.transform.position + this.Box.center, this.Box.size / 2, this.transform.rotation, this.ObjectMask);
        foreach(var Col in HitColliders) {
            var PlayerController = Col.GetComponent<PlayerController>();
            if(PlayerController != null) {
                OnReachedGoalWeight.Invoke();
                // Cancelling the repeat makes the event one-shot for this component's lifetime.
                this.CancelInvoke("CheckWeight");
                return;
            }
        }
    }
}
