/*
 * Shows one ability's remaining cooldown as text. The ability index comes from the parent Image's
 * sprite name, and the timing comes from the parent AbilitiesUI's playerAbilities.
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownTime : MonoBehaviour
{
    int abilityNumber;

	// Use this for initialization
	void Start ()
    {
        // Depends on AbilitiesUI naming the sprites Primary, Secondary, Defense or Ultimate. Any
        // other name falls back to ability 0.
        switch(gameObject.GetComponentInParent<Image>().sprite.name)
        {
            case "Primary":
                abilityNumber = 0;
            break;
            case "Secondary":
                abilityNumber = 1;
            break;
            case "Defense":
                abilityNumber = 2;
            break;
            case "Ultimate":
                abilityNumber = 3;
            break;
            default:
                abilityNumber = 0;
            break;

        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A value of 1 or more rounds up to whole seconds, so 2.3 shows "3". A value below 1 that
        // is not zero shows one decimal, so 0.42 shows "0.4". Exactly 0 clears the text.
        if (gameObject.GetComponentInParent<AbilitiesUI>().playerAbilities.timeUntilReady[abilityNumber] >= 1)
        {
            gameObject.GetComponent<Text>().text = 
                Mathf.CeilToInt(gameObject.GetComponentInParent<AbilitiesUI>().playerAbilities.timeUntilReady[abilityNumber]).ToString("0");
        } else if (gameObject.GetComponentInParent<AbilitiesUI>().playerAbilities.timeUntilReady[abilityNumber] != 0){
            gameObject.GetComponent<Text>().text =
                 gameObject.GetComponentInParent<AbilitiesUI>().playerAbilities.timeUntilReady[abilityNumber].ToString("0.#");
        } else {
            gameObject.GetComponent<Text>().text = string.Empty;
        }	
	}
}
