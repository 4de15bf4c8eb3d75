/*
 * Keeps an ordered list of the characters and items inside a trigger volume and feeds an
 * AICharacterControl's target from it. Objects are added on trigger enter and removed on exit,
 * death or pickup. After each change, the first or last entry, depending on the strategy, is
 * passed to SetTarget, or null when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDetector : MonoBehaviour
{
    public enum SelectionStrategy { First, Last };

    public AICharacterControl targetOwner;
    public SelectionStrategy strategy;
    public List<GameObject> thingsInArea { get; private set; }

    private void Start()
    {
        thingsInArea = new List<GameObject>();
    }

    private void OnTriggerEnter(Collider other)
    {

        // A character is found by CharacterStats on the collider itself. An item is found by Item
        // on the collider's parent.
        MonoBehaviour thing = other.GetComponent<CharacterStats>();
        // if nothing, check if the parent represents an item
        if (thing == null && other.transform.parent != null)
        {
            thing = other.transform.parent.GetComponent<Item>();
        }

        // otherwise if something, go to it!
        if (thing != null)
        {
            thingsInArea.Add(thing.gameObject);
            Killable killable = thing.GetComponent<Killable>();
            if (killable != null)
            {
                killable.OnDeath -= RemoveOnDeath;   // once, however often it comes back in
                killable.OnDeath += RemoveOnDeath;
            }

            Item item = thing as Item;
            if (item != null)
            {
                // Picking up an item is handled like a death: the item leaves the list and a new
                // target is chosen.
                item.OnPickUp -= RemoveOnDeath;
                item.OnPickUp += RemoveOnDeath;
            }

            // if we're inside a character controlled
            // by an AI controller, let it pick a new target
            if (targetOwner != null)
            {
                SelectNewTarget();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // an item is known by its parent, as on the way in
        Item item = other.transform.parent != null ? other.transform.parent.GetComponent<Item>() : null;
        // Both the collider's object and the item's parent object are removed, because items are
        // listed by the parent object that carries Item.
        if (other.gameObject.GetComponent<CharacterStats>() != null || item != null)
        {

            thingsInArea.Remove(other.gameObject);
            if (item != null)
            {
                thingsInArea.Remove(item.gameObject);
            }
            if (targetOwner != null)
            {
                SelectNewTarget();
            }
        }
    }

    /// <summary>
    /// Returns null when empty, which makes SelectNewTarget clear the owner's target.
    /// </summary>
    public GameObject GetLastThingInArea()
    {
        if (thingsInArea.Count > 0)
        {
            return thingsInArea[thingsInArea.Count - 1];
        }
        else
        {
            return null;
        }
    }

    public GameObject GetFirstThingInArea()
    {
        if (thingsInArea.Count > 0)
        {
            return thingsInArea[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// First keeps the earliest arrival as target; Last switches to the newest arrival.
    /// </summary>
    private void SelectNewTarget()
    {
        switch (strategy)
        {
            case SelectionStrategy.First:
                {
                    var thing = GetFirstThingInArea();
                    targetOwner.SetTarget(thing != null ? thing.transform : null);
                    break;
                }
            case SelectionStrategy.Last:
                {
                    var thing = GetLastThingInArea();
                    targetOwner.SetTarget(thing != null ? thing.transform : null);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Shared by OnDeath and OnPickUp, whose handlers both receive the object to remove.
    /// </summary>
    private void RemoveOnDeath(GameObject deadThing)
    {
        thingsInArea.Remove(deadThing);
        if (targetOwner != null)
        {
            SelectNewTarget();
        }
    }
}
