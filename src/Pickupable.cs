/*
 * Marks an object that can be picked up and dropped: Pickup and Drop flip IsPickedUp and fire the
 * matching inspector events, and OnDestroyed tells subscribers when the object is destroyed.
 */
using UnityEngine;

public class Pickupable : MonoBehaviour {
	public delegate void PickupableDelegate(Pickupable pickup);
	public event PickupableDelegate OnDestroyed;
	public UnityEngine.Events.UnityEvent OnPickedUp;
	public UnityEngine.Events.UnityEvent OnDropped;
	
	[HideInInspector]
	public bool IsPickedUp = false;
	[HideInInspector]
	public Rigidbody Rigidbody;

	public bool CanPickUp;

    // Use this for initialization
    void Awake ()
    {
        Rigidbody = GetComponent<Rigidbody>();
	}
	
	public void Pickup(){
		IsPickedUp = true;
		OnPickedUp.Invoke();
	}

	public void Drop(){
		IsPickedUp = false;
		OnDropped.Invoke();
	}

	public  void OnDestroy(){
		if (OnDestroyed != null)
			OnDestroyed(this);
	}
}
