/*
 * Shows kills and a placement from the players left when it wakes: 2 reads 2ND, 3 reads 3RD, 5
 * reads 5TH.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILoss : MonoBehaviour
{

	public TMP_Text Placement;
	public TMP_Text KillCount;

	private void Awake()
	{
		KillCount.text = "Kills: " + CharacterStats.localKills;
		
		switch(UI.numPlayersLeft)
		{
			case 2:
				Placement.text = "2ND PLACE";
				break;
			case 3:
				Placement.text = "3RD PLACE";
				break;
			default:
				Placement.text = UI.numPlayersLeft + "TH PLACE";
				break;
		}
	}
}
