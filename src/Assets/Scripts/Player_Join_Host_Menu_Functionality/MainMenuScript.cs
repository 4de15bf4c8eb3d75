/*
 * Runs the main menu as two button sets on one screen: the main set, and a Host/Join/Back set,
 * swapped by turning buttons on and off. On load it makes sure a network manager object exists,
 * asks Photon to drop any live connection and resets the AI count. Play and Tutorial first record
 * the chosen mode in a static GameController field, then show the Host/Join set. Host and Join
 * load their own scenes, so the mode is already set when either runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public GameObject networkManagerPrefab;
    public Button PlayButton;
    public Button TutorialButton;
    public Button OptionsButton;
    public Button CreditsButton;
    public Button ExitButton;
    public Button HostButton;
    public Button JoinButton;
    public Button BackButton;

    private void Awake()
    {
        // A new manager is created only when PhotonLauncher.Instance is null, so reloading the
        // menu while one exists adds no copy.
        if (PhotonLauncher.Instance == null)
        {
            GameObject go = Instantiate(networkManagerPrefab);
            // The name replaces the "(Clone)" suffix that Instantiate gives the copy.
            go.name = "NetworkManager";
        }

        // A connection still open from an earlier scene is asked to close, so the menu starts
        // disconnected.
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        GameController.AICount = 0;
        PlayButton.gameObject.SetActive(true);
        TutorialButton.gameObject.SetActive(true);
        OptionsButton.gameObject.SetActive(false);
        CreditsButton.gameObject.SetActive(true);
        ExitButton.gameObject.SetActive(true);
        HostButton.gameObject.SetActive(false);
        JoinButton.gameObject.SetActive(false);
        BackButton.gameObject.SetActive(false);
        PlayButton.onClick.AddListener(delegate { OpenPlay(); });
        TutorialButton.onClick.AddListener(delegate { OpenTutorial(); });
        OptionsButton.onClick.AddListener(delegate { OpenOptions(); });
        CreditsButton.onClick.AddListener(delegate { OpenCredits(); });
        ExitButton.onClick.AddListener(delegate { Exit(); });
        HostButton.onClick.AddListener(delegate { Host(); });
        JoinButton.onClick.AddListener(delegate { Join(); });
        BackButton.onClick.AddListener(delegate { Back(); });
    }

    private void PromptHostOrJoin()
    {
        PlayButton.gameObject.SetActive(false);
        TutorialButton.gameObject.SetActive(false);
        OptionsButton.gameObject.SetActive(false);
        CreditsButton.gameObject.SetActive(false);
        ExitButton.gameObject.SetActive(false);
        HostButton.gameObject.SetActive(true);
        JoinButton.gameObject.SetActive(true);
        BackButton.gameObject.SetActive(true);
    }

    private void OpenPlay()
    {
        // Static fields keep their value across scene loads, so this flag is still set after Host
        // or Join changes scene.
        GameController.tutorial = false;
        PromptHostOrJoin();
    }

    private void OpenTutorial()
    {
        GameController.tutorial = true;
        PromptHostOrJoin();
    }

    private void OpenOptions()
    {
        SceneManager.LoadScene("OptionsMenuScene");
    }

    private void OpenCredits()
    {
        SceneManager.LoadScene("CreditsScene");
    }

    private void Exit()
    {
        Application.Quit();
    }

    private void Host()
    {
        SceneManager.LoadScene("HostCreateScene");
    }

    private void Join()
    {
        SceneManager.LoadScene("JoinHostScene");
    }
    /// <summary>
    /// Restores the set Awake shows; OptionsButton is not touched here, so it keeps the hidden
    /// state Awake gave it.
    /// </summary>
    private void Back()
    {
            PlayButton.gameObject.SetActive(true);
            TutorialButton.gameObject.SetActive(true);
            CreditsButton.gameObject.SetActive(true);
            ExitButton.gameObject.SetActive(true);
            HostButton.gameObject.SetActive(false);
            JoinButton.gameObject.SetActive(false);
            BackButton.gameObject.SetActive(false);
    }
}
