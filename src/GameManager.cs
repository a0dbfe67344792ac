/*
 * Tracks a level's lifecycle as a small state machine, Loading, then Playing, then Won or Lost,
 * and announces each change through events. LevelWon and LevelLost throw unless the state is
 * Playing, so a level can end only once.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	public GameState State {get; private set;}

	public enum GameState { Loading, Playing, Won, Lost }

	public bool AcceptPlayerInput;

	//events
	public delegate void VoidDelegate();
	public event VoidDelegate OnLevelWon;
	public event VoidDelegate OnLevelLost;
	public event VoidDelegate OnLevelExit;
	public event VoidDelegate OnLevelGenerated;


	void Awake() {
		State = GameState.Loading;
		Instance = this;
	}

	public void LevelGenerationCompleted(){
		State = GameState.Playing;
		if(OnLevelGenerated != null)
			OnLevelGenerated();
		// A LoadingScreen must exist in the scene, or this call throws before input is enabled.
		FindObjectOfType<LoadingScreen>().Hide();
		AcceptPlayerInput = true;
		Debug.Log("Generation completed, enter play state");
	}

	public void LevelWon(){
		if(State != GameState.Playing){
			throw new System.Exception("Won when game state not in playing!");
		}
		State = GameState.Won;
		OnLevelWon();
	}

	/// <summary>
	/// Raised only while Playing, so destroying the manager after a win or loss raises no exit
	/// event.
	/// </summary>
	public void LevelExit(){
		if (State == GameState.Playing && OnLevelExit != null)
			OnLevelExit();
	}

	public void LevelLost(){
		if(State != GameState.Playing){
			throw new System.Exception("Lost when game state not in playing!");
		}
		State = GameState.Lost;
		if(OnLevelLost != null)
			OnLevelLost();

	}

	public void OnDestroy(){
		LevelExit();
	}
}
