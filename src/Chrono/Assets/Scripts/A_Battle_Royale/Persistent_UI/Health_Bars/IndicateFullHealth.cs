/*
 * Switches a label and its background to a full-health look while the local player's HP equals
 * maxHP. Otherwise it restores the text and colour captured at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicateFullHealth : MonoBehaviour
{
	public Text message;
	string originalMessage;

	public Image background;
	public Color fullHealthColor;
	Color normalColor;

	CharacterStats localPlayerStats;
	bool previouslyMaxHealth;

	void Start ()
	{
		previouslyMaxHealth = false;
		originalMessage = message.text;
		normalColor = background.color;

		localPlayerStats = CharacterStats.localPlayerInstance.GetComponent<CharacterStats>();
	}
	
	void Update ()
	{
		// previouslyMaxHealth limits changes to transitions. It starts false, so a player already
		// at full health is shown on the first frame.
		if (localPlayerStats.HP == localPlayerStats.maxHP)
		{
			if (!previouslyMaxHealth)
			{
				previouslyMaxHealth = true;
				background.color = fullHealthColor;
				message.text = "(FULL HEALTH)";
			}
		}
		else
		{
			if (previouslyMaxHealth)
			{
				previouslyMaxHealth = false;
				background.color = normalColor;
				message.text = originalMessage;
			}
		}	
	}
}
