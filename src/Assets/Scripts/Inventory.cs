/*
 * Keeps a networked character's passive items (at most four) and a single active item, and moves
 * items between the world and the character. AddItem sends each pickup to the active slot, the
 * passive list, or an instant consumable effect. It then applies the item to CharacterStats and
 * despawns the pickup. RemoveItem and RemoveActiveItem undo the effect and spawn the item again at
 * the owner's position. Only the local player's object sends EquipVisual/DequipVisual RPCs, so the
 * attachment meshes match on every client. Start creates the list through
 * PlaceStartingItemsInInventory before the other methods can read it, and death empties both slots
 * and turns controls off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : Photon.PunBehaviour, IPunObservable
{
    /// <summary>
    /// Raised with the whole passive list after each add or removal, so listeners can redraw from
    /// the full list.
    /// </summary>
    public delegate void OnItemsChanged(List<Item> items);
    public event OnItemsChanged ItemsChanged;
    /// <summary>
    /// remove is false when the item becomes active and true when it is taken off; the item passed
    /// is always the one affected.
    /// </summary>
    public delegate void OnActiveItemChanged(Item activeItem, bool remove);
    public event OnActiveItemChanged ActiveItemChanged;
    /// <summary>
    /// Emptied once it has been applied, so a second call to PlaceStartingItemsInInventory adds
    /// nothing.
    /// </summary>
    public List<Item> startingItems;
    /// <summary>
    /// Null until PlaceStartingItemsInInventory runs, so RemoveItem and death handling depend on
    /// Start having run first.
    /// </summary>
    public List<Item> items { get; private set; }
    /// <summary>
    /// The attachment renderers get their sharedMesh set by EquipVisual and cleared by
    /// DequipVisual; any of them may be left unassigned.
    /// </summary>
    public SkinnedMeshRenderer headAttachment;
    public SkinnedMeshRenderer waistAttachment;
    public SkinnedMeshRenderer leftFootAttachment;
    public SkinnedMeshRenderer rightFootAttachment;
    public SkinnedMeshRenderer backAttachment;
    public SkinnedMeshRenderer legAttachment;
    public SkinnedMeshRenderer offHandAttachment;
    /// <summary>
    /// Played in place of storing the item when a consumable reaches a Player-tagged object.
    /// </summary>
    public ParticleSystem consumableFeedback;
    public Item activeItem;
    /// <summary>
    /// Besides gating keys in Update, AddItem ignores pickups on the local player instance while
    /// this is false; death sets it false.
    /// </summary>
    public bool playerControls;

    private void Start()
    {
        Killable k = GetComponent<Killable>();
        if (k != null)
        {
            k.OnDeath += DropInventoryOnDeath;
        }
        PlaceStartingItemsInInventory();
    }

    public void PlaceStartingItemsInInventory()
    {
        // An existing list is kept, so calling this again appends to it instead of replacing it.
        if (items == null)
        {
            items = new List<Item>();
        }

        foreach (Item item in startingItems)
        {
            if (item == null)
            {
                Debug.LogWarning("Starting item is null");
            }
            else
            {
                AddItem(item);
            }
        }
        startingItems.Clear();
    }

    private void Update()
    {
        // Only the owning client reads keys. Key 1 drops the active item and keys 2 to 5 drop
        // slots 0 to 3; an empty slot is ignored.
        if (playerControls && photonView.isMine)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                RemoveActiveItem();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                RemoveItem(0);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                RemoveItem(1);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                RemoveItem(2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                RemoveItem(3);
            }
        }
    }

    public void AddItem(Item item)
    {
        // The local player with controls off, as after death, takes nothing, and the pickup stays
        // in the world.
        if (gameObject == CharacterStats.localPlayerInstance && !playerControls)
        {
            return;
        }
        // Activatable items replace the active one. Non-consumables, or any item on a non-Player
        // object, go to the list. Consumables on a Player only play feedback. Every route except
        // the two early returns then applies the effect and removes the pickup.
        if (item.activatable)
        {
            if (activeItem != null)
            {
                // The old active item is deactivated and dropped before the new one takes its
                // place.
                RemoveActiveItem();
            }
            activeItem = item;
            if (ActiveItemChanged != null)
            {
                ActiveItemChanged(activeItem, false);
            }
            if (gameObject == CharacterStats.localPlayerInstance)
            {
                photonView.RPC("EquipVisual", PhotonTargets.All, item.itemName);
            }
        }
        else if (!item.consumable || gameObject.tag != "Player")
        {
            // A duplicate name returns early, so nothing is applied and the pickup is not
            // despawned.
            foreach (Item i in items)
            {
                if (i.name == item.name)
                {
                    return;
                }
            }
            // The list only appends and removals keep the order, so index 3 is the most recently
            // added item. Holding A,B,C,D and picking E drops D and leaves A,B,C,E.
            if (items.Count == 4)
            {
                RemoveItem(3);
            }
            items.Add(item);
            if (ItemsChanged != null)
            {
                ItemsChanged(items);
            }
            if (gameObject == CharacterStats.localPlayerInstance)
            {
                photonView.RPC("EquipVisual", PhotonTargets.All, item.itemName);
            }
        }
        else if (consumableFeedback != null)
        {
            consumableFeedback.Play();
        }
        // Consumables reach this too, so their effect is applied here even though they are not
        // stored; objects without CharacterStats only collect.
        CharacterStats stats = GetComponent<CharacterStats>();
        if (stats != null)
        {
            item.ActivateItem(stats);
        }
        // Online the pickup is despawned on every client by RPC; offline it is only hidden
        // locally.
        if (PhotonNetwork.connected)
        {
            item.photonView.RPC("Despawn", PhotonTargets.All);
        }
        else
        {
            item.gameObject.SetActive(false);
        }
    }

    public void RemoveItem(int slotNum)
    {
        Item item = null;
        // A slot at or past Count, for example slot 2 with two items, leaves item null and nothing
        // happens.
        if (slotNum < items.Count)
        {
            item = items[slotNum];
        }
        if (item != null)
        {
            // Later items shift down one slot, so the keys for later slots now point at different
            // items.
            items.Remove(item);

            CharacterStats stats = GetComponent<CharacterStats>();
            if (stats != null)
            {
                item.DeactivateItem(stats);
            }

            SpawnHere(item);

            if (ItemsChanged != null)
            {
                ItemsChanged(items);
            }
            if (gameObject == CharacterStats.localPlayerInstance)
            {
                photonView.RPC("DequipVisual", PhotonTargets.All, item.itemName);
            }
        }
    }

    public void RemoveActiveItem()
    {
        Item removedItem = activeItem;
        if (removedItem != null)
        {
            activeItem = null;

            CharacterStats stats = GetComponent<CharacterStats>();
            if (stats != null)
            {
                removedItem.DeactivateItem(stats);
            }

            SpawnHere(removedItem);

            if (ActiveItemChanged != null)
            {
                ActiveItemChanged(removedItem, true);
            }
            if (gameObject == CharacterStats.localPlayerInstance)
            {
                photonView.RPC("DequipVisual", PhotonTargets.All, removedItem.itemName);
            }
        }
    }

    // the item comes back on the ground here; offline no RPC goes out, so it comes back on this client alone
    private void SpawnHere(Item item)
    {
        if (PhotonNetwork.connected)
        {
            item.photonView.RPC("Spawn", PhotonTargets.All, transform.position);
        }
        else
        {
            item.Spawn(transform.position);
        }
    }

    /// <summary>
    /// Going from the end keeps every remaining index valid while RemoveItem shifts the list;
    /// [A,B,C] is removed as 2, 1, 0.
    /// </summary>
    void DropInventoryOnDeath(GameObject deadThing)
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            RemoveItem(i);
        }
        RemoveActiveItem();
        playerControls = false;
    }

    /// <summary>
    /// Runs on every client and loads each mesh from Resources by a fixed path; a name with no case
    /// leaves the renderers unchanged.
    /// </summary>
    [PunRPC]
    void EquipVisual(Item.Name itemName)
    {
        switch (itemName)
        {
            case Item.Name.Helmet:
                if (headAttachment != null)
                {
                    headAttachment.sharedMesh = Resources.Load<Mesh>("Models/Helmet");
                }
                break;
            case Item.Name.Belt:
                if (waistAttachment != null)
                {
                    waistAttachment.sharedMesh = Resources.Load<Mesh>("Models/Belt");
                }
                break;
            case Item.Name.Fleece:
                if (backAttachment != null)
                {
                    backAttachment.sharedMesh = Resources.Load<Mesh>("Models/GoldenFleece");
                }
                break;
            case Item.Name.Sandals:
                // Both feet must be assigned; rightFootAttachment is tested through Unity's
                // implicit bool conversion.
                if (leftFootAttachment != null && rightFootAttachment)
                {
                    leftFootAttachment.sharedMesh = Resources.Load<Mesh>("Models/WingedSandal_L");
                    rightFootAttachment.sharedMesh = Resources.Load<Mesh>("Models/WingedSandal_R");
                }
                break;
            case Item.Name.Flute:
                if (legAttachment != null)
                {
                    legAttachment.sharedMesh = Resources.Load<Mesh>("Models/PansFlute");
                }
                break;
            case Item.Name.Blood:
                if (offHandAttachment != null)
                {
                    offHandAttachment.sharedMesh = Resources.Load<Mesh>("Models/HydraBlood");
                }
                break;
        }
    }

    [PunRPC]
    void DequipVisual(Item.Name itemName)
    {
        switch (itemName)
        {
            case Item.Name.Helmet:
                if (headAttachment != null)
                {
                    headAttachment.sharedMesh = null;
                }
                break;
            case Item.Name.Belt:
                if (waistAttachment != null)
                {
                    waistAttachment.sharedMesh = null;
                }
                break;
            case Item.Name.Fleece:
                if (backAttachment != null)
                {
                    backAttachment.sharedMesh = null;
                }
                break;
            case Item.Name.Sandals:
                if (leftFootAttachment != null && rightFootAttachment)
                {
                    leftFootAttachment.sharedMesh = null;
                    rightFootAttachment.sharedMesh = null;
                }
                break;
            case Item.Name.Flute:
                if (legAttachment != null)
                {
                    legAttachment.sharedMesh = null;
                }
                break;
            case Item.Name.Blood:
                if (offHandAttachment != null)
                {
                    offHandAttachment.sharedMesh = null;
                }
                break;
        }
    }

    /// <summary>
    /// Nothing is written or read, so no state is streamed; equipment stays in sync only through
    /// the RPCs above.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
