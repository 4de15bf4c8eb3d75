/*
 * Returns to the main menu three seconds after the game controller reports game over, win or lose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMainSceneOnGameOver : MonoBehaviour
{
    private void Awake()
    {
        GameController.Instance.OnGameOver += OnGameOver;
    }

    private void OnDestroy()
    {
        // The controller may already be destroyed when this object is torn down.
        if (GameController.Instance != null)
        {
            GameController.Instance.OnGameOver -= OnGameOver;
        }
    }

    private void OnGameOver(bool win)
    {
        StartCoroutine(WaitSecondsThenLoadMainScene(3));
    }

    private IEnumerator WaitSecondsThenLoadMainScene(int seconds)
    {
        // Uses real time, so the wait still ends if the game pauses time at game over.
        yield return new WaitForSecondsRealtime(seconds);
        SceneManager.LoadScene("MainMenuScene");
    }
}
