/*
 * Shows the local player's inventory in UI slots: slot 0 holds the active item with a radial
 * cooldown fill, and later slots show passive items in order. It waits disabled until
 * OnPlayerSpawn hands it the player, then subscribes to the inventory's ItemsChanged and
 * ActiveItemChanged events, which redraw the icons, while Update recolours and refills slot 0 each
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryUI : MonoBehaviour
{
	public Inventory playerInventory;
	public List<GameObject> slots;

	public ActiveItem activeItem;
	public Color enabledColor;
	public Color disabledColor;

	private void Awake()
	{
		OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;

		// Disabled so Update does not read activeItem before Initialize sets it.
		enabled = false;
	}

	private void OnDestroy()
	{
		OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
	}

	private void Initialize(GameObject player)
	{
		playerInventory = player.GetComponent<Inventory>();
		activeItem = player.GetComponent<ActiveItem>();

		if (playerInventory != null)
		{
			playerInventory.ItemsChanged += UpdateSlotsInUI;
			playerInventory.ActiveItemChanged += UpdateActiveSlotInUI;

			enabled = true;
		}
		else
		{
			Debug.LogWarning("No inventory component on spawned player gameobject");
			enabled = false;
		}
	}

	public void UpdateSlotsInUI(List<Item> items)
	{
		for (int i = 1; i < slots.Count; i++) // skip index 0 because its the special slot
		{
			// Slot i shows item i − 1; with two items and five slots, slots 1 and 2 get icons and
			// slots 3 and 4 get the blank rect sprite.
			if (i - 1 < items.Count)
			{
				GameObject slot = slots[i];
				slot.SetActive(true);

				string item = string.Empty;
				switch (items[i - 1].itemName)
				{
					case Item.Name.Belt:
						item = "Icon_BeltofHippolyta";
						break;
					case Item.Name.Fleece:
						item = "Icon_GoldenFleece";
						break;
					case Item.Name.Flute:
						item = "Icon_PansFlute";
						break;
					case Item.Name.Helmet:
						item = "Icon_Helmet";
						break;
				}

				slot.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Icons_Items/" + item);
			}
			else
			{
				slots[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/rect");
			}
		}
	}

	public void UpdateActiveSlotInUI(Item activeItem, bool remove)
	{
		if (!remove)
		{
			GameObject slot = slots[0];

			slot.SetActive(true);

			string item = string.Empty;
			switch (activeItem.itemName)
			{
				case Item.Name.Blood:
					item = "Icon_HydraBlood";
					break;
				case Item.Name.Medusa:
					item = "Icon_MedusasHead";
					break;
				case Item.Name.Sandals:
					item = "Icon_WingedSandals";
					break;
			}

			// Radial fill lets Update draw the cooldown as a sweep.
			slot.GetComponent<Image>().type = Image.Type.Filled;
			slot.GetComponent<Image>().fillMethod = Image.FillMethod.Radial360;
			slot.GetComponent<Image>().fillClockwise = true;

			slot.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Icons_Items/" + item);
		}
		else
		{
			slots[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/rect");
		}
	}

	private void Update()
	{
		if (activeItem.IsItemReady())
		{
			slots[0].GetComponent<Image>().color = enabledColor;
		}
		else if (activeItem.hasActiveItem)
		{
			slots[0].GetComponent<Image>().color = disabledColor;
		}
		else if (!activeItem.hasActiveItem)
		{
			slots[0].GetComponent<Image>().color = disabledColor;
		}


		// Fill is the fraction of cooldown elapsed: a cooldown of 10 with 4 seconds left gives
		// 0.6, and a zero cooldown shows full to avoid dividing by zero.
		slots[0].GetComponent<Image>().fillAmount = activeItem.activeCooldown == 0 ? 1 : 1 - (activeItem.timeUntilReady / activeItem.activeCooldown);

	}

}
