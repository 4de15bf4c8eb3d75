/*
 * Places the arena's fixed content: two monster camps, two lift walls, two item spawners and a
 * ring of pillars. Camp builds a creature with stats, loot and an attack area, and returns its
 * Killable so a LiftWall can be given it. ItemPrefabs and PlacedItem load the item prefabs
 * registered by Prefabs.Items through their Item.Name strings.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static GameObject At(string name, Vector3 position)
    {
        GameObject go = Build.Object(name);
        go.transform.position = position;
        return go;
    }

    static List<GameObject> ItemPrefabs(params Item.Name[] names)
    {
        // ToString matches the names Items registered under. The list keeps the given order, which
        // pairs by index with each spawner's probabilities.
        return new List<Item.Name>(names).ConvertAll(n => Resources.Load<GameObject>(n.ToString()));
    }

    // a monster camp: a Creature whose ItemSpawner fills its inventory, and the area it attacks players in,
    // directly or by its particles
    static Killable Camp(string name, Vector3 position, bool particles)
    {
        GameObject creature = At(name, position);
        creature.tag = "Creature";
        creature.AddComponent<PhotonView>();
        creature.AddComponent<CharacterStats>().maxHP = 150;
        Killable killable = creature.AddComponent<Killable>();
        creature.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Models/Animations/CreatureAnimationController");
        creature.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Prefabs.HealthBar(creature).bigger = true;
        creature.AddComponent<Inventory>();
        ItemSpawner loot = creature.AddComponent<ItemSpawner>();
        // Two slots are filled. The five weights pair by index with the five prefabs: AmbrosiaM
        // 0.4, and Helmet, Belt, Flute and Fleece 0.15 each, summing to 1.
        loot.inventorySize = 2;
        loot.prefabsToSpawn = ItemPrefabs(Item.Name.AmbrosiaM, Item.Name.Helmet, Item.Name.Belt, Item.Name.Flute, Item.Name.Fleece);
        loot.probabilities = new List<float> { 0.4f, 0.15f, 0.15f, 0.15f, 0.15f };

        GameObject breath = Prefabs.Child(creature, "Breath", new Vector3(0, 1, 0));
        breath.AddComponent<ParticleSystem>();
        // Only a particles camp gives the breath its own 6-radius trigger and ParticleBasedDamage.
        // Cyclops passes false and Hydra passes true.
        if (particles)
        {
            Prefabs.Trigger<SphereCollider>(breath).radius = 6f;
            breath.AddComponent<ParticleBasedDamage>();
        }
        GameObject area = Prefabs.Child(creature, "AttackArea", Vector3.zero);
        // The attack area's 6 radius matches the breath trigger's radius.
        Prefabs.Trigger<SphereCollider>(area).radius = 6f;
        CreatureAttack attack = area.AddComponent<CreatureAttack>();
        attack.particleSys = breath;
        attack.damagePerSecond = 10;
        attack.useParticleBasedDamage = particles;
        attack.particleStyle = CreatureAttack.ParticleStyle.Aim;
        return killable;
    }

    static GameObject Wall(string name, Vector3 position, Vector3 size)
    {
        GameObject wall = At(name, position);
        wall.AddComponent<BoxCollider>().size = size;
        return wall;
    }

    static Item PlacedItem(Item.Name name, Vector3 position)
    {
        // Uses the same Euler(30, 45, 0) rotation as the main camera.
        return Object.Instantiate(Resources.Load<GameObject>(name.ToString()), position, Quaternion.Euler(30, 45, 0)).GetComponent<Item>();
    }

    // the arena's camps, walls, items on the ground and the ring of pillars
    static void Camps()
    {
        // The Cyclops wall stands 6 units short of its camp, at x 24 against 30. The shrine wall
        // is tied to the Fleece placed 4 units behind it in z.
        Wall("CyclopsWall", new Vector3(24, 0, 0), new Vector3(1, 4, 8)).AddComponent<LiftWall>().creature = Camp("Cyclops", new Vector3(30, 0, 0), false);
        Camp("Hydra", new Vector3(-30, 0, 20), true);
        Wall("ShrineWall", new Vector3(20, 0, -16), new Vector3(8, 4, 1)).AddComponent<LiftWall>().item = PlacedItem(Item.Name.Fleece, new Vector3(20, 0, -20));

        GameObject relics = At("RelicSpawner", new Vector3(-25, 0, -25));
        relics.AddComponent<PhotonView>();
        ItemSpawner spawner = relics.AddComponent<ItemSpawner>();
        spawner.prefabsToSpawn = ItemPrefabs(Item.Name.Sandals, Item.Name.Blood, Item.Name.Medusa);
        // The relic weights are all equal at 1 each. The food weights are 0.2, 0.3 and 0.5 for
        // large, medium and small ambrosia.
        spawner.probabilities = new List<float> { 1f, 1f, 1f };
        GameObject food = At("FoodSpawner", new Vector3(25, 0, 25));
        food.AddComponent<PhotonView>();
        spawner = food.AddComponent<ItemSpawner>();
        spawner.prefabsToSpawn = ItemPrefabs(Item.Name.AmbrosiaL, Item.Name.AmbrosiaM, Item.Name.AmbrosiaS);
        spawner.probabilities = new List<float> { 0.2f, 0.3f, 0.5f };

        GameObject pillars = At("Pillars", new Vector3(0, 0, 35));
        pillars.AddComponent<PhotonView>();
        // Six Pillar prefabs are spawned in a circle of span 10 around the Pillars object at z 35.
        Spawner ring = pillars.AddComponent<Spawner>();
        ring.prefabToSpawn = Resources.Load<GameObject>("Pillar");
        ring.spawnPattern = Spawner.SpawnPattern.Circle;
        ring.span = 10;
        ring.count = 6;
    }
}
