/*
 * Picks a random clip from one of four per-ability clip arrays and plays it, either through the
 * attached AudioSource or as a one-off sound at a world position. The ability number selects the
 * array (0 primary, 1 secondary, 2 movement, 3 ultimate). The public methods differ in where the
 * sound plays and whether they first check for the local player or Photon ownership. An unknown
 * number or an empty array plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AbilitySounds : MonoBehaviour
{
    public AudioClip[] primarySounds;
    public AudioClip[] secondarySounds;
    public AudioClip[] movementSounds;
    public AudioClip[] ultSounds;

    /// <summary>
    /// Filled in Start; until then PlayAbilitySound returns without playing.
    /// </summary>
    public AudioSource me;

    private void Start()
    {
        me = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays a random sound of the given ability at a certain position in the world.
    /// </summary>
    private void PlayAbilitySoundAtPoint(int abilityNum, Vector3 worldSpacePosition)
    {
        AudioClip[] effects = SelectSounds(abilityNum);
        if (effects == null || effects.Length == 0) return;
        // Next's upper bound is exclusive, so with three clips num is 0, 1 or 2.
        int num = effects.Length > 1 ? new System.Random().Next(0, effects.Length) : 0;
        AudioSource.PlayClipAtPoint(effects[num], worldSpacePosition);
    }

    public void PlayAbilitySound(int abilityNum)
    {
        if (me == null)
        {
            return;
        }
        AudioClip[] effects = SelectSounds(abilityNum);
        if (effects == null || effects.Length == 0) return;
        int num = effects.Length > 1 ? new System.Random().Next(0, effects.Length) : 0;
        me.PlayOneShot(effects[num]);
    }

    private AudioClip[] SelectSounds(int abilityNum)
    {
        switch (abilityNum)
        {
            case 0:
                return primarySounds;
            case 1:
                return secondarySounds;
            case 2:
                return movementSounds;
            case 3:
                return ultSounds;
            // Callers treat this null as "no sound", the same as an empty array.
            default:
                return null;
        }
    }

    public void PlayAbilitySoundAtSource(int abilityNum)
    {
        PlayAbilitySoundAtPoint(abilityNum, transform.position);
    }

    public void PlayAbilitySoundIfPlayer(int abilityNum)
    {
        // Only the character held in the static local player slot plays through its own source;
        // calls on other players' copies are silent.
        if (gameObject == CharacterStats.localPlayerInstance)
        {
            PlayAbilitySound(abilityNum);
        }
    }

    public void PlayAbilitySoundAtSourceIfMine(int abilityNum)
    {
        // Only the owning client plays the sound at this object's current position.
        if (gameObject.GetPhotonView().isMine)
        {
            PlayAbilitySoundAtSource(abilityNum);       
        }
    }
}
