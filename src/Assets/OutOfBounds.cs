/*
 * Marks a CharacterStats object as out of bounds when it leaves this trigger and clears the flag
 * when it re-enters.
 */
using UnityEngine;

public class OutOfBounds : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        CharacterStats player = other.GetComponent<CharacterStats>();
        if (player)
            player.isOutofBounds = true;
    }


    private void OnTriggerEnter(Collider other)
    {
        CharacterStats player = other.GetComponent<CharacterStats>();
        if (player)
            player.isOutofBounds = false;
    }
}
