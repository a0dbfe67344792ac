/*
 * Reference-counted pause: each caller pauses with its own handle, and time resumes only once
 * every handle has been released.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	public static TimeManager Instance;

	List<int> PauseHandles;

	void Awake()
	{
		Instance = this;
		PauseHandles = new List<int>();
	}

	public bool IsPaused
	{
		get
		{
			return PauseHandles.Count > 0;
		}
	}


	public void Pause( int handle )
	{
		// A duplicate handle is not added twice, so a single Unpause releases it.
		if( !PauseHandles.Contains( handle ) )
		{
			PauseHandles.Add( handle );
		}
		Time.timeScale = 0.000000000001f;
	}

	public void Unpause( int handle )
	{
		PauseHandles.Remove( handle );
		if( PauseHandles.Count == 0 )
		{
			Time.timeScale = 1;
		}
	}

	public void OnDestroy()
	{
		Time.timeScale = 1;
	}
}
