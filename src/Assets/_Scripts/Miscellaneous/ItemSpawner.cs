/*
 * On the master client, draws prefabs by weighted lottery and spawns them on every client through
 * a buffered RPC. Without an Inventory, one drawn prefab is spawned as a child of this object.
 * With an Inventory, prefabs are drawn without replacement and spawned beside this object, and
 * each spawned Item is added to startingItems before the master places them. prefabsToSpawn and
 * probabilities are parallel lists, index for index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns item prefabs using a supplied distribution - or adds them to starting inventory if current game object has an inventory component
/// </summary>
[RequireComponent(typeof(PhotonView))]
[DisallowMultipleComponent]
public class ItemSpawner : Photon.PunBehaviour
{
    public List<GameObject> prefabsToSpawn;
    
    public List<float> probabilities;

    [Tooltip("If used with Inventory component, determines size of starting inventory")]
    public int inventorySize;

    private GameObject selectedPrefabToSpawn;

    private static System.Random rng;

    private static System.Random RNG
    {
        get
        {
            if (rng == null)
            {
                rng = new System.Random();
            }

            return rng;
        }
    }

	private void Start()
	{
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        if (prefabsToSpawn.Count != probabilities.Count)
        {
            Debug.LogError("ItemSpawner invalid");
        }

        var inventory = GetComponent<Inventory>();

        if (inventory != null)
        {
            // startingItems grows only in the RPC handler, so the loop also ends once every prefab
            // has been drawn, even if none carries an Item.
            while (inventory.startingItems.Count < inventorySize && prefabsToSpawn.Count > 0)
            {
                // lottery system
                var i = RunLottery();

                selectedPrefabToSpawn = prefabsToSpawn[i];

                NetworkedInstantiate(transform.position, Quaternion.Euler(30.0f, 45.0f, 00),false);

				// Removing the same index from both lists keeps them aligned and stops a prefab
				// being drawn twice.
				prefabsToSpawn.RemoveAt(i);
                probabilities.RemoveAt(i);
            }

            inventory.PlaceStartingItemsInInventory();
        }
        else
        {
            var i = RunLottery();

            selectedPrefabToSpawn = prefabsToSpawn[i];

            NetworkedInstantiate(transform.position, Quaternion.Euler(30.0f, 45.0f, 00), true);
        }
    }

    private int RunLottery()
    {
        // lottery system
        var levels = new List<float>();
        // Builds cumulative weights: probabilities [1, 3] give levels [1, 4], and a point in [0,
        // 4) up to 1 picks index 0, otherwise index 1. Weights need not sum to 1.
        var totalSum = 0.0f;
        foreach (var probability in probabilities)
        {
            totalSum += probability;
            levels.Add(totalSum);
        }

        var randomPoint = RNG.NextDouble() * totalSum;
        var chosenLottery = 0;
        foreach (var level in levels)
        {
            if (randomPoint <= level)
            {
                break;
            }
            chosenLottery++;
        }

        return chosenLottery;
    }

    private void NetworkedInstantiate(Vector3 position, Quaternion rotation, bool child)
    {
        // The master allocates the view ID once and sends it, so every client gives its spawned
        // copy the same PhotonView id; AllBuffered replays the call to later joiners.
        var id = PhotonNetwork.AllocateViewID();

		photonView.RPC("InstantiateAndAddToInventoryIfApplicable", PhotonTargets.AllBuffered, selectedPrefabToSpawn.name, position, rotation, child, id);
    }

    [PunRPC]
	private void InstantiateAndAddToInventoryIfApplicable(string prefabName, Vector3 position, Quaternion rotation, bool child, int id)
	{
        // The prefab is looked up by its name in Resources, so it must be loadable under that
        // name.
        GameObject prefabToSpawn = Resources.Load<GameObject>(prefabName);

		var spawned = Instantiate(prefabToSpawn, position, rotation, child ? transform : transform.parent);


		PhotonView photonView = spawned.GetComponent<PhotonView>();

		try
		{
			photonView.viewID = id;
		}
		catch (Exception e)
		{
			Debug.Log(e);
		}

		var inventory = GetComponent<Inventory>();
		if (inventory != null)
		{
			var item = spawned.GetComponent<Item>();
			if (item != null)
			{
				inventory.startingItems.Add(item);
			}
		}
	}
}
