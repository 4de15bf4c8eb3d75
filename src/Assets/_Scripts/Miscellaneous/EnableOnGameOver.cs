/*
 * Hides its object on awake, subscribing first so GameController's OnGameOver still reactivates
 * it, win or lose.
 */
using UnityEngine;

public class EnableOnGameOver : MonoBehaviour
{
	private void Awake()
	{
		GameController.Instance.OnGameOver += OnGameOver;

		gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.OnGameOver -= OnGameOver;
		}
	}

	private void OnGameOver(bool win)
	{
		gameObject.SetActive(true);
	}
}
