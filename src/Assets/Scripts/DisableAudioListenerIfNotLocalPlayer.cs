/*
 * Disables this object's AudioListener at Start unless the object is the local player, leaving one
 * active listener.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class DisableAudioListenerIfNotLocalPlayer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (gameObject != CharacterStats.localPlayerInstance)
        {
            GetComponent<AudioListener>().enabled = false;
        }
    }
}
