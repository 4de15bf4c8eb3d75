/*
 * Fills a tooltip's title and body when the pointer enters an ability icon. The text is chosen by
 * the icon's sprite name, which AbilitiesUI sets per god, and by GameController.selectedGod. Only
 * Zeus and Poseidon have entries here. For any other god or sprite name, both texts keep their
 * previous content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class DescriptionTrigger : MonoBehaviour, IPointerEnterHandler
{
    public TMP_Text descTitleText;
    public TMP_Text descText;

    /// <summary>
    /// The EventSystem calls this through IPointerEnterHandler. It needs an EventSystem in the
    /// scene and a raycast target on this object.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
	{
        StartHover();
    }

    private void StartHover()
    {
        // This object needs an Image with a sprite. The case names match the sprite files loaded
        // by AbilitiesUI.
        switch (gameObject.GetComponent<Image>().sprite.name)
        {
            case "Primary":
                if (GameController.selectedGod == Abilities.God.Zeus)
                {
                    // The figures in these strings are fixed text and are not read from the
                    // Abilities component. Changing ability values elsewhere does not update them.
                    descText.text = "Swings your sword in an arc in front of you.\n\nBase Damage: 20 HP\n\nDuration: .5 seconds\n\nCooldown: 1.5 second";
                    descTitleText.text = "Slash";
                }
                else if (GameController.selectedGod == Abilities.God.Poseidon)
                {
                    descText.text = "Thrusts your trident straight forward.\n\nBase Damage: 20 HP\n\nDuration: .5 seconds\n\nCooldown: 1 second";
                    descTitleText.text = "Jab";
                }
                break;
            case "Secondary":
                if (GameController.selectedGod == Abilities.God.Zeus)
                {
                    descText.text = "Generates a static field that reflects damage.\n\nReflect Amount: 100%\n\nDuration: 1 second\n\nCooldown: 6 seconds";
                    descTitleText.text = "Counter";
                }
                else if (GameController.selectedGod == Abilities.God.Poseidon)
                {
                    descText.text = "Creates a tidal wave, pushing opponents to the side.\n\n Damage: 15 HP\n\n Range: 80 Units \n\nCooldown: 1.75 seconds";
                    descTitleText.text = "Tremors";
                }
                break;
            case "Defense":
                if (GameController.selectedGod == Abilities.God.Zeus)
                {
                    descText.text = "Dashes the character towards the mouse.\n\nDash Range: 100 Units\n\nCooldown: 7.5 seconds";
                    descTitleText.text = "Dash";
                }
                else if (GameController.selectedGod == Abilities.God.Poseidon)
                {
                    descText.text = "Creates small tremors in an indicated area that slow down enemies.\n\nSlow Amount: 70%\n\nAoE Radius: 25 Units\n\nDuration: 5 seconds\n\nCooldown: 9 seconds";
                    descTitleText.text = "Tremors";
                }
                break;
            case "Ultimate":
                if (GameController.selectedGod == Abilities.God.Zeus)
                {
                    descText.text = "Calls down lightning to strike in a small AoE.\n\nDamage: 50 HP\n\nAoE Radius: 10 Units\n\nCost: 100 Energy";
                    descTitleText.text = "Lightning";
                }
                else if (GameController.selectedGod == Abilities.God.Poseidon)
                {
                    descText.text = "Creates an area that buffs the user and debuffs enemies.\n\nDamage/Second: 20 HP\n\nAoE Radius: 25 Units\n\nSpeed Amount: 150%\n\nDuration: 5 seconds\n\nCost: 100 Energy";
                    descTitleText.text = "Bubble";
                }
                break;
        }
    }
}
