/*
 * Lets the player enter a lobby name, ask PhotonLauncher to connect, then wait each frame until
 * joinID is non-negative and load the lobby scene. Back stops that wait and returns to the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class JoinHostScript : MonoBehaviour {

    public Button BackButton;
    public Button ConfirmButton;
    public TMP_InputField LobbyNameInput;

    /// <summary>
    /// Holds the running wait so Back can stop it; stays null until Confirm starts one.
    /// </summary>
    Coroutine connectionWait;

    void Awake() {
        BackButton.gameObject.SetActive(true);
        ConfirmButton.gameObject.SetActive(true);
        LobbyNameInput.gameObject.SetActive(true);

        BackButton.onClick.AddListener(delegate { Back(); });
        ConfirmButton.onClick.AddListener(delegate { Confirm(); });
    }

    void Back() {
        if (connectionWait != null) {
            StopCoroutine(connectionWait);
        }
        SceneManager.LoadScene("MainMenuScene");
    }

    void Confirm() {
        string lobbyName = LobbyNameInput.text;
        // An empty name is ignored and the confirm button stays visible.
        if (lobbyName == string.Empty)
            return;
        ConfirmButton.gameObject.SetActive(false);
        PhotonLauncher.Instance.Connect(lobbyName);

        connectionWait = StartCoroutine(WaitForConnectThenLoadNextScene());
    }

    IEnumerator WaitForConnectThenLoadNextScene() {
        // Checked once per frame with no timeout, so a negative joinID keeps this waiting.
        while (PhotonLauncher.joinID < 0) {
            yield return new WaitForEndOfFrame();
        }
        SceneManager.LoadScene("LobbyScene");
    }
}
