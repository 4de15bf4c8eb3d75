/*
 * Opens a wall once a linked creature dies or a linked item is picked up, whichever happens first.
 * Unlock detaches from both events and starts a coroutine that slides the wall along its own up
 * axis and then deactivates it. OnDestroy also detaches, so the events are never left holding a
 * destroyed handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiftWall : MonoBehaviour
{
    public Killable creature;
    public Item item;

    private void Awake()
    {
        // if it's set in the inspector, subscribe to it
        if (creature != null)
        {
            creature.OnDeath += Unlock;
        }

        if (item != null)
        {
            item.OnPickUp += Unlock;
        }
    }

    private void OnDestroy()
    {
        if (creature != null)
        {
            creature.OnDeath -= Unlock;
        }

        if (item != null)
        {
            item.OnPickUp -= Unlock;
        }
    }

    private void Unlock(GameObject thing)
    {
        StartCoroutine(LiftAndVanish());

        // unsubscribe
        if (creature != null)
        {
            creature.OnDeath -= Unlock;
        }

        if (item != null)
        {
            item.OnPickUp -= Unlock;
        }
    }

    private IEnumerator LiftAndVanish()
    {
        float speed = 1.8f;
        float duration = 5;
        float start = Time.time;

        // Rises 1.8 units per second for 5 seconds, about 9 units in total, at any frame rate.
        while (Time.time < start + duration)
        {
            transform.position += transform.up * speed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
    }
}
