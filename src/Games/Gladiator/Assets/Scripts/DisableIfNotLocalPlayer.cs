/*
 * Deactivates this object at Start unless the assigned player is the local player.
 */
using UnityEngine;

public class DisableIfNotLocalPlayer : MonoBehaviour
{
    public GameObject player;
    // Use this for initialization
    void Start()
    {
        if (player != CharacterStats.localPlayerInstance)
        {
            gameObject.SetActive(false);
        }
    }
}
