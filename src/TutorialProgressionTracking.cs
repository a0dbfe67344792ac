/*
 * Relays every puppet selection and command event to UnityEvents assigned in the inspector, and
 * lets a tutorial goal declare the level won.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialProgressionTracking : MonoBehaviour
{
	public UnityEvent OnSelectedUnit;
	public UnityEvent OnCommandingUnit;

	void Start()
	{
		EventManager.Instance.OnPuppetSelected += delegate( Puppet p )
		{
			OnSelectedUnit.Invoke();
		};

		EventManager.Instance.OnPuppetCommanded += delegate( Puppet p )
		{
			OnCommandingUnit.Invoke();
		};
	}

	public void ReachedGoal()
	{
		GameManager.Instance.LevelWon();
	}
}
