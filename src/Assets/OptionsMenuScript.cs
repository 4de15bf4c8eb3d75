/*
 * Sets up the options menu when it wakes. Each of the four buttons is shown and routed to its own
 * handler method, and Back returns to the main menu by loading that scene by name.
 */
using Photon;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsMenuScript : MonoBehaviour
{
    public Button GeneralButton;
    public Button SoundButton;
    public Button ControlsButton;
    public Button BackButton;

    private void Awake()
    {
        // All four buttons must be assigned in the inspector, or Awake throws here.
        GeneralButton.gameObject.SetActive(true);
        SoundButton.gameObject.SetActive(true);
        ControlsButton.gameObject.SetActive(true);
        BackButton.gameObject.SetActive(true);

        GeneralButton.onClick.AddListener(() =>
        {
            OpenGeneral();
        });

        SoundButton.onClick.AddListener(() =>
        {
            OpenSound();
        });

        ControlsButton.onClick.AddListener(() =>
        {
            OpenControls();
        });

        BackButton.onClick.AddListener(() =>
        {
            Back();
        });
    }

    void OpenGeneral()
    {

    }

    void OpenSound()
    {

    }

    void OpenControls()
    {

    }

    void Back()
    {
        // The name must match a scene in the build settings.
        SceneManager.LoadScene("MainMenuScene");
    }

}
