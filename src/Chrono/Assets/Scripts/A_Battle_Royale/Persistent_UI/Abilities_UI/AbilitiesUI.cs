/*
 * Drives the four ability icons of the HUD. Awake subscribes to the player-spawn event, disables
 * the component and picks icon sprites by the god selected in GameController. Initialize then
 * takes the spawned player's Abilities component and enables the component so that Update runs.
 * Each frame Update tints ready icons with enabledColor at full fill, and tints the others with
 * disabledColor while filling them by cooldown progress. OnDestroy unsubscribes from the same
 * static event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesUI : MonoBehaviour
{
    public Abilities playerAbilities;
    public List<Image> abilityImages;
    public Color enabledColor;
    public Color disabledColor;

	void Awake()
    {
        OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;
        // Stays disabled until a player spawns, because Update reads playerAbilities, which is
        // unset before Initialize.
        enabled = false;

        // If selectedGod matches none of these cases, the images keep whatever sprites they
        // already had. The loaded sprites are named Primary, Secondary, Defense and Ultimate, and
        // CooldownTime and DescriptionTrigger switch on those names.
        switch (GameController.selectedGod)
        {
            case Abilities.God.Zeus:
                abilityImages[0].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Zeus/Primary");
                abilityImages[1].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Zeus/Secondary");
                abilityImages[2].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Zeus/Defense");
                abilityImages[3].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Zeus/Ultimate");
                break;
            case Abilities.God.Poseidon:
                abilityImages[0].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Poseidon/Primary");
                abilityImages[1].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Poseidon/Secondary");
                abilityImages[2].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Poseidon/Defense");
                abilityImages[3].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Poseidon/Ultimate");
                break;
            case Abilities.God.Athena:
                abilityImages[0].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Athena/Primary");
                abilityImages[1].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Athena/Secondary");
                abilityImages[2].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Athena/Defense");
                abilityImages[3].sprite = Resources.Load<Sprite>("Images/Icons_Abilities/Athena/Ultimate");
                break;
        }
    }

    void OnDestroy()
    {
        OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
    }

	void Initialize(GameObject player)
    {
        playerAbilities = player.GetComponent<Abilities>();
        if(playerAbilities == null)
        {
            Debug.LogWarning("Spawned player has no Abilities component. Feels bad.");
            enabled = false;
        }
        else
        {
            enabled = true;
        }
    }
	
	void Update()
    {

		// abilityImages must hold at least numAbilities entries, and entry i shows ability i.
		for(int i = 0; i < Abilities.numAbilities; i++)
        {
            if(playerAbilities.IsAbilityReady(i))
            {
                abilityImages[i].color = enabledColor;
                abilityImages[i].fillAmount = 1f;
            }
            else
            {
                // The last ability is left out of the cooldown fill, so its fill stays at the
                // value it had when it was last ready.
                if (i < Abilities.numAbilities - 1)
                {
                    // Fill shows the elapsed fraction: with a cooldown of 6 and 1.5 seconds left,
                    // fill is 1 - 1.5/6 = 0.75. A zero cooldown gives full fill and avoids
                    // dividing by zero.
                    abilityImages[i].fillAmount = (playerAbilities.cooldowns[i] == 0) ? 1f : 1f - (playerAbilities.timeUntilReady[i] / playerAbilities.cooldowns[i]);
                }
                
                abilityImages[i].color = disabledColor;
            }
        }
	}
}
