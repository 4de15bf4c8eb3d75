/*
 * Shows the local player's kill count when the win screen wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIWin : MonoBehaviour {
	
	public TMP_Text KillCount;

	private void Awake()
	{
		KillCount.text = "Kills: " + CharacterStats.localKills;
	}
	
}
