/*
 * Registers one networked item prefab for each entry in itemTitles, plus the Pillar prefab, and
 * builds the Player's active-item hitboxes. The title table drives both each prefab's name,
 * through Item.Name.ToString(), and its pickup prompt. Scenes loads these prefabs back by those
 * same names.
 */
using System.Collections.Generic;
using UnityEngine;

// The item prefabs, one for each Item.Name the inventory and its icons know, and the Spawner's pillar
public static partial class Prefabs
{
    /// <summary>
    /// A name missing from this table gets no prefab. Adding an entry here is enough to register
    /// one.
    /// </summary>
    public static readonly Dictionary<Item.Name, string> itemTitles = new Dictionary<Item.Name, string>
    {
        { Item.Name.AmbrosiaL, "Large Ambrosia" }, { Item.Name.AmbrosiaM, "Ambrosia" }, { Item.Name.AmbrosiaS, "Small Ambrosia" },
        { Item.Name.Belt, "Belt of Hippolyta" }, { Item.Name.Fleece, "Golden Fleece" }, { Item.Name.Flute, "Pan's Flute" },
        { Item.Name.Helmet, "Helmet" }, { Item.Name.Sandals, "Winged Sandals" }, { Item.Name.Blood, "Hydra's Blood" },
        { Item.Name.Medusa, "Medusa's Head" },
    };

    static void Items()
    {
        foreach (var title in itemTitles)
        {
            // foreach gives each iteration its own title variable, so each lambda keeps its own
            // name and text.
            Build.Prefab(title.Key.ToString(), go =>
            {
                go.AddComponent<PhotonView>();
                Item item = go.AddComponent<Item>();
                item.itemName = title.Key;
                item.showDistance = 2.5f;
                item.dialog = Child(go, "Dialog", new Vector3(0, 1.5f, 0), false);
                // For example, Item.Name.Belt yields "Press E to pick up Belt of Hippolyta".
                Build.Text(item.dialog.transform, "Prompt", "Press E to pick up " + title.Value);
                Trigger<SphereCollider>(Child(go, "Pickup", Vector3.zero));
            });
        }
        // The pillar is only a solid 1 by 4 by 1 box collider; Scenes.Camps places six of them in
        // a ring.
        Build.Prefab("Pillar", go => go.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1));
    }

    // the player's active items: the acid pool and Medusa's gaze, which slows as the tremors do
    static void ActiveItems(GameObject go)
    {
        ActiveItem active = go.AddComponent<ActiveItem>();
        active.activeItemCollider = Child(go, "AcidPool", Vector3.zero, false);
        // A scale of 5 gives the sphere trigger an effective radius of 2.5.
        active.activeItemCollider.transform.localScale = new Vector3(5, 1, 5);
        Trigger<SphereCollider>(active.activeItemCollider);
        InflictDamage acid = Damage(active.activeItemCollider, go.GetComponent<CharacterStats>(), 5);
        acid.overTime = true;
        acid.knockback = false;
        acid.flinch = false;
        active.activeItemIndicator = Child(go, "AcidIndicator", Vector3.zero, false);
        active.medusaHeadCollider = Child(go, "MedusaGaze", Vector3.zero, false);
        BoxCollider gaze = Trigger<BoxCollider>(active.medusaHeadCollider);
        // The box spans x -1 to 1, y 0 to 2 and z 0 to 6, starting at the body and reaching 6
        // units ahead.
        gaze.center = new Vector3(0, 1, 3);
        gaze.size = new Vector3(2, 2, 6);
        // GetComponent<Collider> finds Character's capsule, so the gaze ignores its owner just as
        // the tremors do.
        active.medusaHeadCollider.AddComponent<Tremor>().explicitIgnoreList.Add(go.GetComponent<Collider>());
        active.medusaHeadIndicator = Child(go, "MedusaIndicator", Vector3.zero, false);
    }
}
