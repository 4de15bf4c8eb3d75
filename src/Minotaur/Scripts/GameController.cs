/*
 * Runs one networked round from setup to result. Awake hides the HUD and end menus, freezes scaled
 * time and starts a coroutine that spawns the local player and, on the master client, the AI. The
 * coroutine waits until at least two Player-tagged objects exist, then GameplayStart unfreezes
 * time and resets startTime. Each frame, Update recounts players, freezes time once one or fewer
 * remain, triggers shrink stages and toggles the pause menu. EndGame acts only on its first call.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class GameController : Photon.PunBehaviour {
    public static Abilities.God selectedGod;
	public GameObject HUD;
	public GameObject endMenuLoss;
	public GameObject endMenuWin;
	public GameObject timer;
	public GameObject minimap;
    public GameObject pauseMenu;
    public Button resumeButton;

    public Shrink shrinkPipe;
    public bool shrinking = false;
    private int shrinks;
    public float shrinkInterval;
    private float startTime;
	[HideInInspector]
	public bool gameStarted;
	public static bool tutorial;

	private static GameController instance;

	public GameObject playerPrefab;
	public List<Vector3> spawnPositions;

	public GameObject AIPrefab;
	public static int AICount;

	public static byte maxPlayersPerRoom{
		// Tutorial rooms hold 2 players and other rooms 15.
		get{ return (byte)(tutorial ? 2 : 15);}
	}

	
	public float time{
		get { return (float)PhotonNetwork.time; }
	}
	public float UITime {
		get { 
			return (float)(startTime + 60 - PhotonNetwork.time);
		}
	}

	private bool gameOver;

	public delegate void DoOnGameOver(bool win);
    public event DoOnGameOver OnGameOver;

	/// <summary>
	/// The found component is cached. With no object named "Game Controller" this logs a warning
	/// and returns null. A missing component logs an error and returns null, and the search runs
	/// again on the next call.
	/// </summary>
	public static GameController Instance {
		get {
			if (instance == null) {
				GameObject go = GameObject.Find ("Game Controller");
				if (go == null) {
					Debug.LogWarning ("No Game Controller object found in scene");
					return null;
				}
				
				instance = go.GetComponent<GameController> ();
				
				if (instance == null) {
					Debug.LogError ("No GameController component on Game Controller object");
				}
			}
			return instance;
		}
	}

	void Awake () {
		HUD.SetActive (false);
		endMenuLoss.SetActive (false);
		endMenuWin.SetActive (false);
        pauseMenu.SetActive(false);
        shrinks = 0;
		// Scaled time stays frozen until GameplayStart, so the coroutine waits with
		// WaitForSecondsRealtime.
		Time.timeScale = 0;
		gameStarted = false;
		StartCoroutine(WaitForSecondsThenStart (1));
		resumeButton.onClick.AddListener(() => {Resume (); });
        startTime = (float)PhotonNetwork.time;
		shrinking = false;
	}

	IEnumerator WaitForSecondsThenStart (float seconds) {
		yield return new WaitForSecondsRealtime (seconds);
		SpawnLocalPlayer ();
		SpawnAI ();
	
		// Update refreshes this count every frame, even while timeScale is 0.
		while (UI.numPlayersLeft < 2) { // wait for players to be spawned
			yield return new WaitForEndOfFrame ();
		}

		GameplayStart ();
	}

	private void SpawnLocalPlayer(){
		if (CharacterStats.localPlayerInstance == null) {
			// This listener is switched back on in EndGame on a loss.
			Camera.main.GetComponent<AudioListener> ().enabled = false;
			// The joinID selects a spawn slot, and any ID past the end of the list spawns at the
			// origin.
			if (PhotonLauncher.joinID < spawnPositions.Count) {
				CharacterStats.localPlayerInstance = PhotonNetwork.Instantiate (playerPrefab.name, spawnPositions [PhotonLauncher.joinID], Quaternion.identity, 0);
			} else {
				CharacterStats.localPlayerInstance = PhotonNetwork.Instantiate (playerPrefab.name, new Vector3(0,0,0), Quaternion.identity, 0);
			}
		}
	}

	private void SpawnAI(){
		// Only the master client instantiates AI, so each AI exists once in the room.
		if (PhotonNetwork.isMasterClient) {
			for (int i = 0; i < AICount; i++) {
				// AI take the slots after the human players. With 3 players in the room, AI 0 uses
				// index 3. In the tutorial, or past the list, they spawn at the origin.
				int spawnPositionIndex = i + PhotonNetwork.room.PlayerCount;
				if (spawnPositions.Count > spawnPositionIndex && !tutorial) {
					PhotonNetwork.Instantiate (AIPrefab.name, spawnPositions [spawnPositionIndex], Quaternion.identity, 0);
				} else {
					PhotonNetwork.Instantiate (AIPrefab.name, Vector3.zero, Quaternion.identity, 0);
				}
			}
		}
	}

	public void GameplayStart () {
		Time.timeScale = 1;
		if (tutorial) {
			timer.SetActive (false);
			minimap.SetActive (false);
		}
		startTime = (float)PhotonNetwork.time;
		HUD.SetActive (true);
		gameStarted = true;
	}

	void Update () {
		UI.numPlayersLeft = GameObject.FindGameObjectsWithTag ("Player").Length;
		if (UI.numPlayersLeft <= 1) {
			Time.timeScale = 0;
		}
		// With shrinkInterval 120 and startTime 0, the first shrink fires at 120 and startTime
		// becomes 180. The next fires at 300 and startTime becomes 360.
		if (!tutorial && time >= shrinkInterval + startTime){
            startTime = shrinkInterval + startTime + 60;
            shrinks++;
            shrinkPipe.ShrinkItem (shrinks, 60);
		}

        if (Input.GetKeyDown(KeyCode.Escape) && CharacterStats.localPlayerInstance != null){
            // Pausing leaves timeScale unchanged and only disables the local player's Abilities
            // and Player components.
            pauseMenu.SetActive(!pauseMenu.activeSelf);
            CharacterStats.localPlayerInstance.GetComponent<Abilities>().enabled = !pauseMenu.activeSelf;
            CharacterStats.localPlayerInstance.GetComponent<Player>().enabled = !pauseMenu.activeSelf;
        }
    }

    public void Resume () {
        pauseMenu.SetActive(false);
        CharacterStats.localPlayerInstance.GetComponent<Abilities>().enabled = true;
        CharacterStats.localPlayerInstance.GetComponent<Player>().enabled = true;
    }

	public void EndGame (bool win) {
        Debug.Log("endgame");
        // This guard ensures OnGameOver and the end menu fire at most once.
        if (gameOver) {
			return;
		}
		gameOver = true;
		if (OnGameOver != null) {
			OnGameOver (win);
		}
		HUD.SetActive (false);
		if (win) {
			endMenuWin.SetActive (true);
		} else {
			endMenuLoss.SetActive (true);
			Camera.main.GetComponent<AudioListener> ().enabled = true;
		}
	}
}
