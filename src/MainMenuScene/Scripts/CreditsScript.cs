using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)){
            Back();
        }
	}

    public void Back(){
        SceneManager.LoadScene("MainMenuScene");
    }
}
