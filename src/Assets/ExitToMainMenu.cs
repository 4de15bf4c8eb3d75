using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitToMainMenu : MonoBehaviour
{
    // the main menu disconnects from Photon when it loads
    public static void LoadMainMenu()
    {
        SceneManager.LoadScene("MainMenuScene");
    }
}
