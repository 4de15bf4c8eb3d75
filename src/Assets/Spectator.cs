using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// After the local player is out, moves the camera and audio listener between the remaining
/// players. Any key switches to the next one.
/// </summary>
public class Spectator : MonoBehaviour
{
    CameraController camController;
    List<GameObject> _players;
    GameObject playerSpectated;
    int spectating = -1;

    List<GameObject> players
    {
        get
        {
            // Built once from every Player except the local one. Players spawned later are never
            // added. Later reads only drop entries Unity has destroyed.
            if (_players == null)
            {
                _players = new List<GameObject>();
                // look if there are players on this level
                Player[] foundPlayers = GameObject.FindObjectsOfType<Player>();

                // remove the local player from them and add them to the list
                foreach (Player player in foundPlayers)
                {
                    if (player.gameObject != CharacterStats.localPlayerInstance)
                        _players.Add(player.gameObject);
                }
            }
            else
            {
                int i = 0;
                while (i < _players.Count)
                {
                    if (_players[i] == null) // the item was removed from the game so remove it from this list to maintain correctness
                        _players.RemoveAt(i);
                    else
                        i++;
                }
            }
            return _players;
        }
    }

    private void Start()
    {
        camController = Camera.main.GetComponent<CameraController>();
    }

    private bool CanSpectate()
    {
        // if there are no players to spectate, stop spectating
        if (players.Count == 0)
        {
            // Disabling also stops Update, so key presses no longer switch players.
            this.enabled = false;
        }

        return this.enabled;
    }

    public void Spectate()
    {

        if (this.CanSpectate())
        {
            // Turn off your listeners
            Camera.main.GetComponent<AudioListener>().enabled = false;

            // start at the 0th player
            spectating = 0;
            // No unwatch happens here. OnSpectatedDeath unwatches before calling this.
            playerSpectated = this.players[spectating];

            // watch the 0th player
            this.WatchPlayerSpectated();
        }
        else
        {
            // With no one left to watch, the spectator returns to the main menu.
            ExitToMainMenu.LoadMainMenu();
        }

    }

    /// <summary>
    /// The index wraps around. For example, with 3 players, index 3 becomes 0.
    /// </summary>
    private void Spectate(int index)
    {
        if (this.CanSpectate())
        {
            //stop watching current player
            this.spectating = index % this.players.Count;
            // Runs before playerSpectated is replaced, so the old player's handler and listener
            // are released.
            this.UnwatchPlayerSpectated();
            this.playerSpectated = this.players[this.spectating];

            //watch new player
            this.WatchPlayerSpectated();
        }
        else
        {
            ExitToMainMenu.LoadMainMenu();
        }
    }

    private void UnwatchPlayerSpectated()
    {
        // a player that left the match is already gone
        if (playerSpectated == null)
            return;

        Killable playerSpectatedKillable = playerSpectated.GetComponent<Killable>();
        // Without this, the death of a player no longer watched would still switch the view.
        playerSpectatedKillable.OnDeath -= OnSpectatedDeath;

        //stop listening
        playerSpectated.GetComponent<AudioListener>().enabled = false;
        // disable expensive items (such as lights)
        DisableIfNotLocalPlayer[] disabledOnDeath = playerSpectated.GetComponentsInChildren<DisableIfNotLocalPlayer>(true);
        foreach (DisableIfNotLocalPlayer item in disabledOnDeath)
        {
            // Only children that carry a Light are toggled. Other DisableIfNotLocalPlayer items
            // are left as they are.
            if (item.GetComponent<Light>())
                item.gameObject.SetActive(false);
        }

    }

    private void WatchPlayerSpectated()
    {
        // set the camera behind this player and start listening
        camController.player = playerSpectated;
        // The main camera's listener was turned off in Spectate(), so only this one stays active.
        playerSpectated.GetComponent<AudioListener>().enabled = true;

        // enable light to improve visibility
        DisableIfNotLocalPlayer[] disabledOnDeath = playerSpectated.GetComponentsInChildren<DisableIfNotLocalPlayer>(true);
        foreach (DisableIfNotLocalPlayer item in disabledOnDeath)
        {
            if (item.GetComponent<Light>())
                item.gameObject.SetActive(true);
        }

        // watch the player you're spectating for death
        Killable playerSpectatedKillable = playerSpectated.GetComponent<Killable>();
        // Paired with the unsubscribe in UnwatchPlayerSpectated, so each watch adds exactly one
        // handler.
        playerSpectatedKillable.OnDeath += OnSpectatedDeath;
    }

    /// <summary>
    /// The dead player is removed first, so Spectate() restarts at index 0 among the survivors.
    /// </summary>
    private void OnSpectatedDeath(GameObject deadPlayer)
    {
        //stop watching current player
        this.UnwatchPlayerSpectated();
        // remove the player from spectatable list
        this.players.Remove(deadPlayer);
        // move on to the next player
        this.Spectate();
    }

    private void Update()
    {
        // if the player is already spectating check for new spectatable players
        if (spectating >= 0)
        {
            // if the player presses a key, switch the player spectated
            // subscribe to the next player in the list
            // because the subscribed players will change while spectating we must subscribe from index and not using a foreach
            if (Input.anyKeyDown)
            {
                // Wrapped past the end by the modulo in Spectate(int).
                Spectate(spectating + 1);
            }
        }
    }
}
