/*
 * Assembles the character prefabs in code. Character attaches everything a champion carries:
 * physics, stats, sounds, ability hitboxes and indicators, inventory attachment points, a health
 * bar and colouring. Characters then registers DamageNumber, Player, AICharacter and AthenaMinion;
 * each of the last three starts from Character and adds its own controller. Child and Trigger are
 * shared helpers, also used by Items and Scenes, for placing a named child at a local offset and
 * adding a trigger collider.
 */
using UnityEngine;
using UnityEngine.AI;

// The player, AICharacter and AthenaMinion prefabs, and what they carry
public static partial class Prefabs
{
    /// <summary>
    /// Build.Object keeps local coordinates, so localPosition is an offset from the parent. Passing
    /// active false saves the child hidden until something activates it.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, Vector3 localPosition, bool active = true)
    {
        GameObject go = Build.Object(name, parent.transform);
        go.transform.localPosition = localPosition;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// isTrigger makes the collider report overlaps instead of blocking. The typed collider is
    /// returned so callers can size it in one expression.
    /// </summary>
    public static T Trigger<T>(GameObject go) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = true;
        return c;
    }

    // the health bar over a character, with its damage numbers
    public static HealthBar HealthBar(GameObject go)
    {
        // Both canvases sit 2.5 units above the character's origin, and only the bar canvas starts
        // inactive. The method is public because Scenes.Camp gives creatures the same bar. It
        // loads DamageNumber by name, which Characters registers before any character.
        HealthBar bar = go.AddComponent<HealthBar>();
        bar.healthBarCanvas = Child(go, "HealthBarCanvas", new Vector3(0, 2.5f, 0), false);
        bar.healthBarFill = Build.Image(Build.Canvas("Bar", bar.healthBarCanvas.transform).transform, "Fill");
        bar.damageIndicatorCanvas = Child(go, "DamageCanvas", new Vector3(0, 2.5f, 0));
        bar.damagePrefab = Resources.Load<GameObject>("DamageNumber");
        bar.green = Color.green;
        return bar;
    }

    static InflictDamage Damage(GameObject go, CharacterStats owner, int damage, bool disableOnHit = false)
    {
        // The damage is owned by the given stats. Every hitbox made through this method shares the
        // same hit sound.
        InflictDamage d = go.AddComponent<InflictDamage>();
        d.myStats = owner;
        d.damage = damage;
        d.disableOnHit = disableOnHit;
        d.hitSound = Resources.Load<AudioClip>("Audio/hit");
        return d;
    }

    static AudioClip[] Clips(string name)
    {
        // Wraps a single clip, loaded from Audio/ plus the name, in a one-element array for the
        // components' sound lists.
        return new[] { Resources.Load<AudioClip>("Audio/" + name) };
    }

    // a champion: what the player and the AI have in common
    static void Character(GameObject go, int primaryDamage)
    {
        // Every character built here is tagged Player, and AthenaMinion resets the tag afterwards.
        go.tag = "Player";
        go.AddComponent<PhotonView>();
        CharacterStats stats = go.AddComponent<CharacterStats>();
        Killable killable = go.AddComponent<Killable>();
        killable.deathSounds = Clips("death");
        Rigidbody body = go.AddComponent<Rigidbody>();
        // A drag of 5 damps the rigidbody's velocity each physics step.
        body.drag = 5f;
        CapsuleCollider collider = go.AddComponent<CapsuleCollider>();
        // With the default capsule height of 2, a centre of y 1 makes the capsule span y 0 to 2,
        // from the feet up.
        collider.center = new Vector3(0, 1, 0);
        go.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Models/Animations/ZeusAnimationController");
        go.AddComponent<PlayerCharacter>();
        AbilitySounds sounds = go.AddComponent<AbilitySounds>();
        sounds.primarySounds = Clips("primary");
        sounds.secondarySounds = Clips("secondary");
        sounds.movementSounds = Clips("movement");
        sounds.ultSounds = Clips("ultimate");
        go.AddComponent<DamageSounds>().hitSounds = Clips("hurt");

        Abilities abilities = go.AddComponent<Abilities>();
        abilities.hand = Child(go, "Hand", new Vector3(0.4f, 1f, 0.2f));
        abilities.myBody = Child(go, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        // A single blue material is created in code rather than loaded from Resources.
        abilities.counterMats = new[] { new Material { name = "Counter", color = Color.blue } };

        // Each melee hitbox sits 0.5 ahead at y 1 and starts inactive. SlashCollider deals a fixed
        // 15, JabCollider 20 and disables on hit, and BashCollider takes primaryDamage and
        // disables on hit. Player and AICharacter get 25; AthenaMinion gets 10.
        abilities.attackCollider = Child(go, "SlashCollider", new Vector3(0, 1, 0.5f), false);
        Trigger<CapsuleCollider>(abilities.attackCollider).radius = 0.1f;
        Damage(abilities.attackCollider, stats, 15);
        abilities.attackVisual = abilities.attackCollider.AddComponent<SpriteRenderer>();
        abilities.poseidonAttackCollider = Child(go, "JabCollider", new Vector3(0, 1, 0.5f), false);
        Trigger<BoxCollider>(abilities.poseidonAttackCollider).size = Vector3.zero;
        Damage(abilities.poseidonAttackCollider, stats, 20, true);
        abilities.poseidonAttackVisual = abilities.poseidonAttackCollider.AddComponent<SpriteRenderer>();
        abilities.athenaAttackCollider = Child(go, "BashCollider", new Vector3(0, 1, 0.5f), false);
        Trigger<CapsuleCollider>(abilities.athenaAttackCollider).radius = 0.1f;
        Damage(abilities.athenaAttackCollider, stats, primaryDamage, true);
        abilities.athenaAttackVisual = abilities.athenaAttackCollider.AddComponent<SpriteRenderer>();

        // At 45, the lightning collider carries the highest fixed damage set here, on a 0.01
        // radius.
        abilities.attackUltCollider = Child(go, "LightningCollider", Vector3.zero, false);
        Trigger<CapsuleCollider>(abilities.attackUltCollider).radius = 0.01f;
        Damage(abilities.attackUltCollider, stats, 45);
        abilities.dashTrail = Child(go, "DashTrail", Vector3.zero, false);
        abilities.dashTrail.AddComponent<TrailRenderer>().time = 0.2f;
        abilities.counterVisual = Child(go, "CounterVisual", Vector3.zero).AddComponent<ParticleSystem>();

        abilities.etherealParticle = Child(go, "TidalWave", Vector3.zero, false);
        Trigger<BoxCollider>(abilities.etherealParticle).size = new Vector3(4, 2, 1);
        Damage(abilities.etherealParticle, stats, 0).disableOnHit = false;
        abilities.tremorObject = Child(go, "Tremors", Vector3.zero, false);
        // The sphere trigger's default 0.5 radius is scaled by the largest axis, 6, to an
        // effective radius of 3.
        abilities.tremorObject.transform.localScale = new Vector3(6, 1, 6);
        Trigger<SphereCollider>(abilities.tremorObject);
        // collider is the character's own capsule, added above.
        abilities.tremorObject.AddComponent<Tremor>().explicitIgnoreList.Add(collider);
        abilities.bubbleObject = Child(go, "Bubble", Vector3.zero, false);
        // A scale of 8 turns the sphere trigger's default 0.5 radius into 4.
        abilities.bubbleObject.transform.localScale = new Vector3(8, 8, 8);
        Trigger<SphereCollider>(abilities.bubbleObject);
        InflictDamage bubble = Damage(abilities.bubbleObject, stats, 10);
        bubble.overTime = true;
        bubble.interval = 1f;
        bubble.knockback = false;
        bubble.flinch = false;

        // the indicators are saved shown, as they are edited, and hide when the character wakes
        abilities.ultIndicator = Child(go, "LightningIndicator", Vector3.zero);
        abilities.tidalWaveIndicator = Child(go, "TidalWaveIndicator", Vector3.zero);
        abilities.ultCastIndicator = Child(go, "FlankIndicator", Vector3.zero);
        abilities.ultTargetIndicator = Child(go, "FlankTarget", Vector3.zero);
        foreach (GameObject indicator in new[] { abilities.ultIndicator, abilities.tidalWaveIndicator, abilities.ultCastIndicator, abilities.ultTargetIndicator })
            indicator.AddComponent<DisableOnAwake>();
        abilities.ultCollider = Child(go, "FlankCollider", Vector3.zero, false);
        Trigger<SphereCollider>(abilities.ultCollider).radius = 1f;
        OnHit flankHit = abilities.ultCollider.AddComponent<OnHit>();
        flankHit.checkForInflictDamage = false;
        flankHit.checkForStats = true;
        abilities.globalLight = Child(go, "RevealLight", Vector3.zero, false).AddComponent<Light>();

        // Both light scripts get this character as their player, which ties the overhead light to
        // whether this character is the local one.
        GameObject light = Child(go, "PlayerLight", new Vector3(0, 4, 0));
        light.AddComponent<Light>();
        light.AddComponent<DisableIfNotLocalPlayer>().player = go;
        light.AddComponent<SetCullingMaskIfLocal>().player = go;

        Inventory inventory = go.AddComponent<Inventory>();
        // The attachment points are empty SkinnedMeshRenderers placed near each body part. OffHand
        // mirrors Hand's x of 0.4 to -0.4.
        inventory.headAttachment = Child(go, "Head", new Vector3(0, 1.8f, 0)).AddComponent<SkinnedMeshRenderer>();
        inventory.waistAttachment = Child(go, "Waist", new Vector3(0, 1, 0)).AddComponent<SkinnedMeshRenderer>();
        inventory.leftFootAttachment = Child(go, "LeftFoot", new Vector3(-0.2f, 0, 0)).AddComponent<SkinnedMeshRenderer>();
        inventory.rightFootAttachment = Child(go, "RightFoot", new Vector3(0.2f, 0, 0)).AddComponent<SkinnedMeshRenderer>();
        inventory.backAttachment = Child(go, "Back", new Vector3(0, 1.4f, -0.3f)).AddComponent<SkinnedMeshRenderer>();
        inventory.legAttachment = Child(go, "Leg", new Vector3(0, 0.5f, 0)).AddComponent<SkinnedMeshRenderer>();
        inventory.offHandAttachment = Child(go, "OffHand", new Vector3(-0.4f, 1, 0.2f)).AddComponent<SkinnedMeshRenderer>();
        inventory.consumableFeedback = Child(go, "HealFeedback", Vector3.zero).AddComponent<ParticleSystem>();

        HealthBar(go);

        SetPlayerColor colour = go.AddComponent<SetPlayerColor>();
        // Only the Body renderer is tinted. colors holds four entries: red, blue, green and
        // (1,1,0) yellow.
        colour.thingsToColor = new Renderer[] { abilities.myBody };
        colour.colors = new[] { Color.red, Color.blue, Color.green, new Color(1, 1, 0) };
        go.AddComponent<DamageOverTime>();
        go.AddComponent<DisableAudioListenerIfNotLocalPlayer>();
    }

    /// <summary>
    /// DamageNumber is registered first, ahead of the characters whose health bars load it. Each
    /// character lambda calls Character before anything else, so the later GetComponent calls find
    /// Inventory, CharacterStats and AICharacterControl, which were added just before.
    /// </summary>
    static void Characters()
    {
        Build.Prefab("DamageNumber", go =>
        {
            go.AddComponent<DamageIndicator>();
            Build.Text(go.transform, "Number", "");
        }, typeof(RectTransform));
        Build.Prefab("Player", go =>
        {
            Character(go, 25);
            go.AddComponent<Player>();
            go.AddComponent<FaceMouse>();
            go.AddComponent<OnPlayerSpawn>();
            go.AddComponent<SetLayerIfLocal>();
            // Only Player sets playerControls and gets the active items. ActiveItems relies on the
            // CharacterStats and capsule collider that Character added.
            go.GetComponent<Inventory>().playerControls = true;
            ActiveItems(go);
        });
        Build.Prefab("AICharacter", go =>
        {
            Character(go, 25);
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.speed = 4.5f;
            agent.stoppingDistance = 1.5f;
            go.AddComponent<AICharacterControl>();
            // A 15-radius trigger sphere reports characters to this object's AICharacterControl,
            // choosing by the First strategy.
            GameObject detector = Child(go, "CharacterDetector", Vector3.zero);
            Trigger<SphereCollider>(detector).radius = 15f;
            CharacterDetector d = detector.AddComponent<CharacterDetector>();
            d.targetOwner = go.GetComponent<AICharacterControl>();
            d.strategy = CharacterDetector.SelectionStrategy.First;
        });
        Build.Prefab("AthenaMinion", go =>
        {
            Character(go, 10);
            // Drops the Player tag that Character set. The minion's agent stops at 1 instead of
            // the AI's 1.5, and it gets no CharacterDetector.
            go.tag = "Untagged";
            go.AddComponent<NavMeshAgent>().stoppingDistance = 1f;
            go.AddComponent<AthenaMinionControl>();
        });
    }
}
