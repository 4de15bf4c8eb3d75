/*
 * On hover, builds tooltip text from the name of this object's Image sprite and shows it through
 * the shared TooltipView, hiding it again when the pointer leaves. Ability slot names give a key
 * prefix plus a description chosen by GameController.selectedGod, while item icon names give a
 * fixed description.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	string text;

	public void OnPointerEnter(PointerEventData eventData)
	{
		StartHover();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		StopHover();
	}

	private void StartHover()
	{
		// The sprite is read on every hover, so swapping an Image's sprite changes its tooltip
		// without touching this component.
		string image = GetComponent<Image>().sprite.name;

		// text is reset so prefixes from an earlier hover never accumulate.
		text = string.Empty;

		switch (image)
		{
			case "Primary":
				text += "Left Click: ";

				// A god outside these three leaves only the key prefix, such as "Left Click: ".
				switch (GameController.selectedGod)
				{
					case Abilities.God.Zeus:
						text += "Sword slash";
						break;
					case Abilities.God.Poseidon:
						text += "Jab from afar with your trident";
						break;
					case Abilities.God.Athena:
						text += "Jab enemies with your spear";
						break;
				}
				break;
			case "Secondary":
				text += "Right Click: ";

				switch (GameController.selectedGod)
				{
					case Abilities.God.Zeus:
						text += "Reflect damage";
						break;
					case Abilities.God.Poseidon:
						text += "Push enemies with a strong tidal wave";
						break;
					case Abilities.God.Athena:
						text += "Gain a tactical view of the map";
						break;
				}
				break;
			case "Defense":
				text += "Spacebar: ";

				switch (GameController.selectedGod)
				{
					case Abilities.God.Zeus:
						text += "Quickly dash forward";
						break;
					case Abilities.God.Poseidon:
						text += "Slow enemy movement by shaking the earth";
						break;
					case Abilities.God.Athena:
						text += "Dash forward and counterattack when hit by an opponent";
						break;
				}
				break;
			case "HUD_Ult_Border":
			case "Ultimate":
				text += "R: ";

				switch (GameController.selectedGod)
				{
					case Abilities.God.Zeus:
						text += "Call down lightning strike";
						break;
					case Abilities.God.Poseidon:
						text += "Sphere of control where you are faster and others take damage";
						break;
					case Abilities.God.Athena:
						text += "Flank an enemy";
						break;
				}
				break;
			case "Icon_Ambrosia":
				text = "HOW ARE YOU READING THIS";
				break;
			case "Icon_Helmet":
				text = "Reduces all damage taken";
				break;
			case "Icon_BeltofHippolyta":
				text = "Increases ability damage";
				break;
			case "Icon_GoldenFleece":
				text = "Increase energy gain";
				break;
			case "Icon_WingedSandals":
				text = "F: Greatly increases movement speed for a few seconds";
				break;
			case "Icon_PansFlute":
				text = "Increases damage dealt to monsters";
				break;
			case "Icon_HydraBlood":
				text = "F: Creates a pool of acid, dealing damage over time";
				break;
			// Unknown sprites still call ShowTooltip, which activates the view with empty text.
			default:
				text = string.Empty;
				break;
		}
		TooltipView.Instance.ShowTooltip(text);
	}

	private void StopHover()
	{
		TooltipView.Instance.HideTooltip();
	}
}
