/*
 * Xunit facts that play the game only through Host.Run's text commands (clicks, typing, key
 * presses and holds, cursor moves, pointing and timed waits) and then check scene objects,
 * component fields, Debug.history and the text the show command returns. Every fact starts with
 * Host.Start, directly or through HostRoom, and Match and Tutorial go on from HostRoom into a
 * scene with an AI. Match also instantiates the requested item prefabs on the ground before the
 * wait in which the player appears. The Me, AI, Bag and Slots helpers look their objects up on
 * every access, so they follow whatever scene is current.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using N = Item.Name;

// Items, active items, spawners, monsters, tooltips, the tutorial and the small components,
// played through the scenes as a player would; then the rules they rest on
public class ItemTests
{
    /// <summary>
    /// Only the last command's output is returned, so a check on screen text ends its list with
    /// show; with no commands the result is the empty string.
    /// </summary>
    static string Run(params string[] commands)
    {
        string output = "";
        foreach (string c in commands) output = Host.Run(c);
        return output;
    }

    // from the main menu: Play (or Tutorial), Host, a room's name and Confirm: in the lobby as the room's master
    static void HostRoom(string mode = "PlayButton", string room = "arena")
    {
        Host.Start();
        Run("click " + mode, "click HostButton", "wait 0.1", "type LobbyNameInput " + room, "click ConfirmButton", "wait 1");
    }

    // MainScene with an AI; the items named are laid on the ground before the player spawns, 5 apart along x = -20
    static List<Item> Match(params N[] placed)
    {
        HostRoom();
        Run("click ConfirmButton", "click AddAIButton", "wait 0.1", "click PlayButton", "wait 0.1");
        // Item i lands at (-20, 0, 10 - 5i), so three items go to z = 10, 5 and 0; the list keeps
        // the argument order, so items[k] is the k-th name passed.
        List<Item> items = placed.Select((n, i) => Object.Instantiate(Resources.Load<GameObject>(n.ToString()),
            new Vector3(-20, 0, 10 - 5 * i), Quaternion.identity).GetComponent<Item>()).ToList();
        Run("wait 1.1");
        Freeze();
        return items;
    }

    static void Tutorial()
    {
        HostRoom("TutorialButton", "t");
        // Unlike Match there is no second Confirm click, no item placement and no Freeze, so the
        // AI keeps its controller through the tutorial.
        Run("click AddAIButton", "wait 0.1", "click PlayButton", "wait 1.2");
    }

    // the AI stands still and doesn't flinch
    static void Freeze()
    {
        AI.GetComponent<AICharacterControl>().enabled = false;
        AI.GetComponent<Animator>().runtimeAnimatorController = null;
        Run("wait 0.1");
    }

    static GameObject Me { get { return CharacterStats.localPlayerInstance; } }
    /// <summary>
    /// Found by the clone's name on each use, so it is null whenever no active object has that
    /// name.
    /// </summary>
    static GameObject AI { get { return GameObject.Find("AICharacter(Clone)"); } }
    static Inventory Bag { get { return Me.GetComponent<Inventory>(); } }
    static CharacterStats Stats(GameObject go) { return go.GetComponent<CharacterStats>(); }
    static GameObject Child(GameObject go, string name)
    {
        // The true argument takes in inactive descendants, which the PlayerLight and
        // LightningIndicator checks need; First throws when nothing matches.
        return go.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }
    static Image Slot(string name) { return GameObject.Find(name).GetComponent<Image>(); }
    /// <summary>
    /// An empty slot's sprite is named rect, so a bag holding only a helmet reads Icon_Helmet,
    /// rect, rect, rect.
    /// </summary>
    static string[] Slots { get { return Enumerable.Range(1, 4).Select(i => Slot("Slot" + i).sprite.name).ToArray(); } }

    // steps up to the item and presses E
    static void Take(Item item)
    {
        // 1.5 units is inside pickup range (the prompt shows at 2.4 but not 2.6); Take doesn't
        // check that the pickup happened, so refused food stays put.
        Me.transform.position = item.transform.position + new Vector3(0, 0, -1.5f);
        Run("press E", "wait 0.1");
    }

    static void Aim(Vector3 p)
    {
        // Invariant formatting keeps a decimal-comma locale from turning each coordinate into two
        // numbers.
        Vector3 s = Camera.main.WorldToScreenPoint(p);
        Host.Run("cursor " + s.x.ToString(CultureInfo.InvariantCulture) + " " + s.y.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Height is ignored: (0, 5, 0) and (3, 0, 4) are 5 apart.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)); }

    [Fact]
    public void ThePromptShowsNearAnItemAndEPicksItUpAndKeysDropIt()
    {
        List<Item> items = Match(N.Helmet, N.AmbrosiaM, N.Sandals);
        Item helmet = items[0];
        Me.transform.position = helmet.transform.position + new Vector3(0, 0, 2.6f);
        Assert.DoesNotContain("Prompt:", Run("wait 0.1", "show"));
        Me.transform.position = helmet.transform.position + new Vector3(0, 0, 2.4f);
        Assert.Contains("Prompt: Press E to pick up Helmet\n", Run("wait 0.1", "show"));
        Assert.DoesNotContain("Prompt:", Run("press E", "wait 0.1", "show"));
        Assert.False(helmet.gameObject.activeSelf);
        Assert.Equal(new[] { helmet }, Bag.items);
        Assert.Equal(25, Stats(Me).armor);
        Assert.Equal(new[] { "Icon_Helmet", "rect", "rect", "rect" }, Slots);
        Assert.Equal("Helmet", Bag.headAttachment.sharedMesh.name);

        Stats(Me).HP = 50;   // hurt: now the food is eaten
        Take(items[1]);
        // 50 + 30 = 80: the medium ambrosia heals 30 and is used up instead of bagged, so the bag
        // still holds only the helmet.
        Assert.Equal(80, Stats(Me).HP);
        Assert.False(items[1].gameObject.activeSelf);
        Assert.Single(Bag.items);

        Take(items[2]);
        // Sandals become the active item, not a bag entry: once the helmet is dropped the bag is
        // empty though the sandals are still held.
        Assert.Same(items[2], Bag.activeItem);
        Assert.True(Me.GetComponent<ActiveItem>().hasActiveItem);
        Assert.Equal("Icon_WingedSandals", Slot("ActiveSlot").sprite.name);
        Assert.Equal("WingedSandal_L", Bag.leftFootAttachment.sharedMesh.name);

        // Number keys are offset by one: Alpha2 drops the first bag slot and Alpha1 the active
        // item, each landing 0.5 to 1.5 units from the player.
        Run("press Alpha2", "wait 0.1");
        Assert.True(helmet.gameObject.activeSelf);
        Assert.InRange(Flat(helmet.transform.position, Me.transform.position), 0.5f, 1.5f);
        Assert.Empty(Bag.items);
        Assert.Equal(0, Stats(Me).armor);
        Assert.Equal("rect", Slot("Slot1").sprite.name);
        Assert.Null(Bag.headAttachment.sharedMesh);
        Run("press Alpha1", "wait 0.1");
        Assert.True(items[2].gameObject.activeSelf);
        Assert.Null(Bag.activeItem);
        Assert.False(Me.GetComponent<ActiveItem>().hasActiveItem);
        Assert.Equal("rect", Slot("ActiveSlot").sprite.name);
    }

    // what the player carried comes back on the ground when it dies, even with the network gone
    [Fact]
    public void ADeadPlayersItemsComeBackEvenWhenNotConnected()
    {
        List<Item> items = Match(N.Helmet, N.Sandals);
        Take(items[0]);
        Take(items[1]);
        PhotonNetwork.Disconnect();
        Stats(Me).HP = 0;
        Run("wait 0.1");
        Assert.All(items, i => Assert.True(i.gameObject.activeSelf));
    }

    [Fact]
    public void ActiveItemsAreUsedWithFAtTheCursor()
    {
        List<Item> items = Match(N.Sandals, N.Blood, N.Medusa);
        ActiveItem active = Me.GetComponent<ActiveItem>();
        Take(items[0]);
        // Sandals act on the press: the cooldown reads 10 and speed is 1.5 for 3 s; the next 7 s
        // finish the cooldown.
        Assert.Contains("ItemCooldown: 10\n", Run("press F", "wait 0.1", "show"));
        Assert.Equal(1.5f, Stats(Me).mvSpeed);
        Run("wait 3");
        Assert.Equal(1f, Stats(Me).mvSpeed);
        Run("wait 7");

        Take(items[1]);
        Assert.Equal("Icon_HydraBlood", Slot("ActiveSlot").sprite.name);
        Vector3 target = Me.transform.position + new Vector3(4, 0, 0);
        AI.transform.position = target;
        Run("wait 0.1");
        Aim(target);
        // Holding F only aims: the indicator sits on the cursor's ground point and the AI is
        // unhurt until release.
        Run("hold F", "wait 0.1");
        Assert.True(active.activeItemIndicator.activeSelf);
        Assert.Equal(100, Stats(AI).HP);
        Assert.InRange(Flat(active.activeItemIndicator.transform.position, target), 0, 0.1f);
        Assert.Contains("ItemCooldown: 20\n", Run("release F", "wait 0.1", "show"));
        Assert.False(active.activeItemIndicator.activeSelf);
        Assert.True(active.activeItemCollider.activeInHierarchy);
        Assert.InRange(Flat(active.activeItemCollider.transform.position, target), 0, 0.1f);
        Run("wait 2");
        // After 2 s in the acid the AI has lost at least 10 HP while the caster, 4 units off, is
        // unhurt; the pool is gone 3.6 s after release.
        Assert.InRange(Stats(AI).HP, 1, 90);
        Assert.Equal(100, Stats(Me).HP);
        Run("wait 1.5");
        Assert.False(active.activeItemCollider.activeInHierarchy);
        // 0.1 + 2 + 1.5 + 17 = 20.6 s since release, just past the 20 s cooldown.
        Run("wait 17");

        Take(items[2]);
        target = Me.transform.position + new Vector3(4, 0, 0);
        AI.transform.position = target;
        Run("wait 0.1");
        // Aimed due north first, then at the AI due east: the indicator turns with the cursor
        // while F is held.
        Aim(Me.transform.position + new Vector3(0, 0, 4));
        Run("hold F", "wait 0.1");
        Assert.True(active.medusaHeadIndicator.activeSelf);
        Assert.True(Vector3.Dot(active.medusaHeadIndicator.transform.forward, Vector3.forward) > 0.99f);
        Aim(target);
        Run("wait 0.1");
        Assert.True(Vector3.Dot(active.medusaHeadIndicator.transform.forward, Vector3.right) > 0.99f);
        Assert.Contains("ItemCooldown: 30\n", Run("release F", "wait 0.1", "show"));
        Assert.False(active.medusaHeadIndicator.activeSelf);
        GameObject gaze = active.medusaHeadCollider;
        Assert.True(gaze.activeInHierarchy);
        // The gaze starts at the caster and faces the last aim; 0.1 s after release the AI moves
        // at 0.48 while the caster keeps 1, and 2.5 s later both are undone.
        Assert.Equal(Me.transform.position, gaze.transform.position);
        Assert.True(Vector3.Dot(gaze.transform.forward, Vector3.right) > 0.99f);
        Assert.Equal(0.48f, Stats(AI).mvSpeed, 3);
        Assert.Equal(1f, Stats(Me).mvSpeed);
        Run("wait 2.5");
        Assert.False(gaze.activeInHierarchy);
        Assert.Equal(1f, Stats(AI).mvSpeed, 3);
    }

    [Fact]
    public void ItemSpawnersFillMonstersInventoriesOrLayOneItemAndThePillarsStandInACircle()
    {
        Match();
        var loot = new[] { N.AmbrosiaM, N.Helmet, N.Belt, N.Flute, N.Fleece };
        foreach (string camp in new[] { "Cyclops", "Hydra" })
        {
            // Each camp's Inventory holds two different loot items, all inactive while carried.
            List<Item> items = GameObject.Find(camp).GetComponent<Inventory>().items;
            Assert.Equal(2, items.Select(i => i.itemName).Distinct().Count());
            Assert.All(items, i => Assert.Contains(i.itemName, loot));
            Assert.All(items, i => Assert.False(i.gameObject.activeSelf));
        }
        // Each pair is a spawner's name and the items it may lay; it must hold exactly one active
        // Item at its own position.
        foreach (var spawner in new[] { ("RelicSpawner", new[] { N.Sandals, N.Blood, N.Medusa }), ("FoodSpawner", new[] { N.AmbrosiaL, N.AmbrosiaM, N.AmbrosiaS }) })
        {
            GameObject go = GameObject.Find(spawner.Item1);
            Item item = Assert.Single(go.GetComponentsInChildren<Item>(true));
            Assert.Contains(item.itemName, spawner.Item2);
            Assert.True(item.gameObject.activeInHierarchy);
            Assert.Equal(go.transform.position, item.transform.position);
        }
        GameObject pillars = GameObject.Find("Pillars");
        Transform[] ring = pillars.GetComponentsInChildren<Transform>().Where(t => t.name == "Pillar(Clone)").ToArray();
        // six pillars, each in its own place around the circle
        Assert.Equal(6, ring.Length);
        Assert.Equal(6, ring.Select(p => p.position.ToString()).Distinct().Count());
        Assert.All(ring, p => Assert.Equal(5f, Vector3.Distance(p.position, pillars.transform.position), 3));
    }

    // the AI goes for an item it sees, and a dead character drops what it carried
    [Fact]
    public void TheAIPicksUpAnItemInSightAndDropsItWhenItDies()
    {
        Item helmet = Match(N.Helmet)[0];
        Me.transform.position = new Vector3(20, 0, 20);
        // With the player sent to (20, 0, 20), a helmet 4 units from the AI becomes its target
        // within a frame; 30 units further it is dropped as target.
        helmet.transform.position = AI.transform.position + new Vector3(4, 0, 0);
        AI.GetComponent<AICharacterControl>().enabled = true;
        Run("wait 0.1");
        Assert.Same(helmet.transform, AI.GetComponent<AICharacterControl>().target);
        helmet.transform.position += new Vector3(30, 0, 0);
        Run("wait 0.1");
        Assert.Null(AI.GetComponent<AICharacterControl>().target);
        helmet.transform.position = AI.transform.position + new Vector3(4, 0, 0);
        Run("wait 0.1");
        Assert.Same(helmet.transform, AI.GetComponent<AICharacterControl>().target);
        // Moved back, the helmet is reached and taken within 2 s, giving the AI its 25 armor.
        Run("wait 2");
        Assert.False(helmet.gameObject.activeSelf);
        Assert.Contains(helmet, AI.GetComponent<Inventory>().items);
        Assert.Equal(25, Stats(AI).armor);

        Vector3 fell = AI.transform.position;
        Stats(AI).HP = 0;
        Run("wait 0.1");
        Assert.True(helmet.gameObject.activeSelf);
        Assert.True(Flat(fell, helmet.transform.position) < 1.5f);
    }

    [Fact]
    public void MonstersAttackPlayersInTheirAreaDirectlyOrByParticles()
    {
        Match();
        // (27, 0, 0) is in the Cyclops' area: 2.5 s there costs at least 10 HP, while at the
        // origin HP holds.
        Me.transform.position = new Vector3(27, 0, 0);
        Run("wait 2.5");
        int hp = Stats(Me).HP;
        Assert.InRange(hp, 1, 90);
        Me.transform.position = new Vector3(0, 0, 0);
        Run("wait 2.5");
        Assert.Equal(hp, Stats(Me).HP);
        // (-30, 0, 16) is in the Hydra's area, where the Breath plays and takes at least 10 more.
        Me.transform.position = new Vector3(-30, 0, 16);
        Run("wait 2.5");
        Assert.True(Child(GameObject.Find("Hydra"), "Breath").GetComponent<ParticleSystem>().isPlaying);
        Assert.InRange(Stats(Me).HP, 1, hp - 10);

        // the AI comes in too; the player goes out, back in and out again, and the AI, still in, is struck on
        AI.transform.position = new Vector3(-26, 0, 20);
        foreach (float z in new[] { 0f, 16f, 0f })
        {
            Run("wait 0.1");
            Me.transform.position = new Vector3(-30, 0, z);
        }
        hp = Stats(AI).HP;
        Run("wait 2.5");
        Assert.InRange(Stats(AI).HP, 1, hp - 10);

        // With simpleAoEMode set, walking into the Breath's area brings a hit within one 0.1 s
        // step; the AI is moved to the origin first so only the player enters.
        Child(GameObject.Find("Hydra"), "Breath").GetComponent<ParticleBasedDamage>().simpleAoEMode = true;
        AI.transform.position = Vector3.zero;
        Run("wait 0.1");
        hp = Stats(Me).HP;
        Me.transform.position = new Vector3(-30, 0, 16);
        Run("wait 0.1");
        Assert.True(Stats(Me).HP < hp, "no blow on entry");   // 10, or more with a Belt in the Hydra's loot
    }

    [Fact]
    public void AMonsterDropsItsItemsOnDeathAndWallsLiftForTheirMonsterOrTheirItem()
    {
        Match();
        GameObject cyclops = GameObject.Find("Cyclops"), wall = GameObject.Find("CyclopsWall");
        List<Item> loot = cyclops.GetComponent<Inventory>().items.ToList();
        // With 1 HP the Cyclops falls to one left-click slash from (28, 0, 0), and its loot must
        // land within 1.5 units of (30, 0, 0).
        Stats(cyclops).HP = 1;
        Me.transform.position = new Vector3(28, 0, 0);
        Run("wait 0.1");
        Aim(cyclops.transform.position);
        Run("press Mouse0", "wait 0.5");
        Assert.True(Stats(cyclops).HP <= 0);
        Assert.All(loot, i => Assert.True(i.gameObject.activeSelf));
        Assert.All(loot, i => Assert.InRange(Flat(i.transform.position, new Vector3(30, 0, 0)), 0, 1.5f));
        // One second after the death the wall has risen above y = 1; 4.1 s later the Cyclops and
        // its wall no longer exist.
        Assert.True(Run("wait 1") == "" && wall.transform.position.y > 1);
        Run("wait 4.1");
        Assert.Null(GameObject.Find("Cyclops"));
        Assert.Null(GameObject.Find("CyclopsWall"));

        // Taking the Fleece sets energyGainRate to 1.5 and lifts the ShrineWall, which is likewise
        // gone 5.1 s later.
        Take(GameObject.Find("Fleece(Clone)").GetComponent<Item>());
        Assert.Equal(1.5f, Stats(Me).energyGainRate);
        Run("wait 1");
        Assert.True(GameObject.Find("ShrineWall").transform.position.y > 1);
        Run("wait 4.1");
        Assert.Null(GameObject.Find("ShrineWall"));
    }

    [Fact]
    public void TooltipsShowOverAbilityAndItemIconsAndDescriptionsOnHover()
    {
        List<Item> items = Match(N.Helmet, N.Blood);
        // point hovers the named UI element, and a tooltip shows as a Tooltip line; the bare HUD
        // and an empty Slot2 give none.
        Assert.Contains("Tooltip: Left Click: Sword slash\n", Run("point PrimaryIcon", "show"));
        Assert.Contains("Tooltip: R: Call down lightning strike\n", Run("point UltimateIcon", "show"));
        Assert.DoesNotContain("Tooltip:", Run("point HUD", "show"));
        Take(items[0]);
        Take(items[1]);
        Assert.Contains("Tooltip: Reduces all damage taken\n", Run("point Slot1", "show"));
        Assert.Contains("Tooltip: F: Creates a pool of acid, dealing damage over time\n", Run("point ActiveSlot", "show"));
        Assert.DoesNotContain("Tooltip:", Run("point Slot2", "show"));

        // The pointer is moved onto the HUD before Escape; afterwards pointing at an ability's
        // Info element fills InfoTitle and InfoText.
        Run("point HUD", "press Escape", "wait 0.1");
        string screen = Run("point PrimaryInfo", "show");
        Assert.Contains("InfoTitle: Slash\n", screen);
        Assert.Contains("InfoText: Swings your sword in an arc in front of you.", screen);
        Assert.Contains("InfoTitle: Lightning\n", Run("point UltimateInfo", "show"));
    }

    /// <summary>
    /// Lesson returns those lessons GameObject.Find sees, so one name means that lesson alone is
    /// showing and "" means none.
    /// </summary>
    static readonly string[] Lessons = { "Welcome1", "Welcome2", "Movement", "AbilityIntro", "AbilityPrimary", "AbilitySecondary", "AbilityMovement",
        "AbilityUltDesc1", "AbilityUltDesc2", "AbilityUlt", "Item", "Camp1", "Camp2", "Camp3", "Final1", "Final2" };

    static string Lesson(params string[] commands)
    {
        Run(commands);
        return string.Join(" ", Lessons.Where(l => GameObject.Find(l) != null));
    }

    [Fact]
    public void TheTutorialsLessonsAdvanceInOrder()
    {
        Tutorial();
        string screen = Run("show");
        Assert.StartsWith("== TutorialScene", screen);
        Assert.Equal(Abilities.God.Zeus, GameController.selectedGod);
        Assert.DoesNotContain("TimerLabel", screen);
        Assert.Null(GameObject.Find("Minimap"));
        Assert.Contains("Welcome1: Welcome, champion! Press E to continue", screen);
        var script = Object.FindObjectOfType<TutorialCanvasScript>();
        Assert.False(script.item1.gameObject.activeSelf);
        Assert.False(script.monster1.gameObject.activeSelf);

        Aim(Me.transform.position + new Vector3(-3, 0, -3));
        Assert.Equal("Welcome2", Lesson("press E", "wait 0.1"));
        Assert.Equal("Movement", Lesson("press E", "wait 0.1"));
        // W, A and S alone leave Movement up; only D, the fourth direction, ends it.
        Assert.Equal("Movement", Lesson("press W", "wait 0.1", "press A", "wait 0.1", "press S", "wait 0.1"));
        Assert.Equal("AbilityIntro", Lesson("press D", "wait 0.1"));
        Assert.Equal("AbilityPrimary", Lesson("press E", "wait 0.1"));
        // Each ability lesson ends when that ability is used: left click, right click, Space, then
        // R with the energy full.
        Assert.Equal("AbilitySecondary", Lesson("press Mouse0", "wait 1"));
        Assert.Equal("AbilityMovement", Lesson("press Mouse1", "wait 1"));
        Assert.Equal("AbilityUltDesc1", Lesson("press Space", "wait 1"));
        Assert.Equal("AbilityUltDesc2", Lesson("press E", "wait 0.1"));
        Assert.Equal("AbilityUlt", Lesson("press E", "wait 0.1"));
        Assert.Equal(100, Stats(Me).energy);
        Aim(Me.transform.position + new Vector3(-3, 0, -3));
        Assert.Equal("Item", Lesson("press R", "wait 1.5"));
        Assert.True(script.item1.gameObject.activeSelf);

        // the helmet is up and to the left of the dash's end: walk there
        MatchTests.Walk(1, "W");
        MatchTests.Walk(1.5f, "A");
        Assert.Contains("Prompt: Press E to pick up Helmet\n", Run("show"));
        Assert.Equal("Camp1", Lesson("press E", "wait 0.1"));
        Assert.Equal("Camp2", Lesson("press E", "wait 0.1"));
        Assert.Equal("Camp3", Lesson("press E", "wait 0.1"));
        GameObject monster = script.monster1.gameObject;
        Assert.True(monster.activeSelf);

        // down to the monster, and slash until it falls
        MatchTests.Walk(3.3f, "S", "D");
        Aim(monster.transform.position);
        Run("hold Mouse0", "wait 7", "release Mouse0");
        // Final1 comes without input once the monster falls; after E and 2.6 s no lesson is left.
        Assert.Equal("Final1", Lesson());
        Assert.Equal("Final2", Lesson("press E", "wait 0.1"));
        Assert.Equal("", Lesson("wait 2.6"));
        Assert.Equal(100, Stats(AI).HP);   // the AI stood at the centre, out of sight of it all
    }

    [Fact]
    public void ATutorialPlayerInSlotOneTakesTheRightHandSide()
    {
        Host.Start();
        // Another client hosts room t first, so this player joins second and holds slot one.
        Run("other host t", "click TutorialButton", "click JoinButton", "wait 0.1", "type LobbyNameInput t", "click ConfirmButton", "wait 1");
        PhotonNetwork.LoadLevel("TutorialScene");   // the host plays, and the room follows
        Run("wait 1.2");
        var script = Object.FindObjectOfType<TutorialCanvasScript>();
        Assert.True(Me.transform.position.x > 0);
        Assert.False(script.item2.gameObject.activeSelf);
        Assert.False(script.monster2.gameObject.activeSelf);
        Assert.True(script.item1.gameObject.activeSelf);
    }

    [Fact]
    public void TheTutorialRoomHoldsTwoAndItsGateLiftsWhenAnAIIsIn()
    {
        HostRoom("TutorialButton", "t");
        // The first other client joins with no output and a second is refused: the room holds two.
        Assert.Equal("", Host.Run("other join"));
        Assert.Equal("no room to join", Host.Run("other join"));
        // With the other gone an AI takes the second place; the Gate stands just after Play and is
        // gone 1.1 s later, once the AI exists.
        Run("other leave", "click AddAIButton", "wait 0.1", "click PlayButton", "wait 0.1");
        Assert.NotNull(GameObject.Find("Gate"));
        Run("wait 1.1");
        Assert.NotNull(AI);
        Assert.Null(GameObject.Find("Gate"));
    }

    [Fact]
    public void ASpawnedCharactersLightListenerLayerAndColourFollowWhetherItIsTheLocalPlayer()
    {
        HostRoom();
        Run("click ConfirmButton", "click AddAIButton", "wait 0.1", "click PlayButton", "wait 0.1");
        GameObject other = PhotonNetwork.Instantiate("Player", new Vector3(0, 0, -20), Quaternion.identity, 0);
        other.GetPhotonView().ownerId = PhotonNetwork.player.ID + 1;   // another client's player, here before ours spawns
        Run("wait 1.1");
        // The remote body keeps its own layer and colour; only the local player's body goes to
        // LocalPlayer and turns red.
        Assert.NotEqual(LayerMask.NameToLayer("LocalPlayer"), Child(other, "Body").layer);
        Assert.NotEqual(Color.red, Child(other, "Body").GetComponent<Renderer>().material.color);

        GameObject light = Child(Me, "PlayerLight");
        Assert.True(light.activeSelf);
        Assert.False(Child(AI, "PlayerLight").activeSelf);
        Assert.False(Child(Me, "LightningIndicator").activeSelf);
        Assert.True(Me.GetComponent<AudioListener>().enabled);
        Assert.False(AI.GetComponent<AudioListener>().enabled);
        int local = LayerMask.NameToLayer("LocalPlayer");
        // NameToLayer puts an unknown name after the eight built-in entries, so if LocalPlayer is
        // the first added it is layer 8 and the mask is 1 << 8 = 256.
        Assert.Equal(1 << local, light.GetComponent<Light>().cullingMask);
        Assert.Equal(local, Me.layer);
        Assert.Equal(local, Child(Me, "Body").layer);
        Assert.NotEqual(local, AI.layer);
        Assert.Equal(Color.red, Child(Me, "Body").GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void AbilityAndHitSoundsPlayForTheLocalPlayerOrTheOwnerAndEventIdsAreKeptPerBehaviour()
    {
        Match();
        int seen = Debug.history.Count;
        foreach (GameObject go in new[] { Me, AI })
        {
            // Index 0 logs as primary and 3 as ultimate; the eight calls give six lines, since the
            // AI skips the two player-only ones.
            go.GetComponent<AbilitySounds>().PlayAbilitySoundIfPlayer(0);
            go.GetComponent<AbilitySounds>().PlayAbilitySoundAtSourceIfMine(3);
            go.GetComponent<DamageSounds>().PlayHitSoundIfPlayer();
            go.GetComponent<DamageSounds>().PlayHitSoundAtSourceIfMine();
        }
        // the AI is the master's own, so the sounds for the owner play for it too
        Assert.Equal(new[] { "Sound: primary", "Sound: ultimate", "Sound: hurt", "Sound: hurt", "Sound: ultimate", "Sound: hurt" }, Debug.history.Skip(seen));

        MonoBehaviour a = Me.GetComponent<Player>(), b = AI.GetComponent<AICharacterControl>();
        byte id = EventHash.GetID(a);
        Assert.NotEqual(id, EventHash.GetID(b));
        Assert.Equal(id, EventHash.GetID(a));
    }

    // Rules: the lottery, the Spawner's patterns, four slots, food at full health, drops undo buffs, cooldowns
    [Fact]
    public void TheLotteryAlwaysDrawsTheOnlyItemWithAChance()
    {
        HostRoom();
        var names = new[] { N.Belt, N.Helmet, N.Flute };
        // Spawner i has chance 1 only for names[i % 3], so Spawner4 (4 % 3 = 1) must lay a Helmet
        // and Spawner29 (29 % 3 = 2) a Flute.
        Engine.RegisterScene("LotteryScene", () =>
        {
            for (int i = 0; i < 30; i++)
            {
                ItemSpawner s = new GameObject("Spawner" + i).AddComponent<ItemSpawner>();
                s.prefabsToSpawn = names.Select(n => Resources.Load<GameObject>(n.ToString())).ToList();
                s.probabilities = names.Select((n, k) => k == i % 3 ? 1f : 0f).ToList();
            }
        });
        Engine.LoadNow("LotteryScene");
        Run("wait 0.1");
        for (int i = 0; i < 30; i++)
            Assert.Equal(names[i % 3], GameObject.Find("Spawner" + i).GetComponentInChildren<Item>().itemName);
    }

    [Fact]
    public void ASpawnerPlacesObjectsInALineOrAFill()
    {
        HostRoom();
        Engine.RegisterScene("SpawnerScene", () =>
        {
            // Line at x = 0 with 5 objects and Fill at x = 30 with 10, both over a span of 10.
            foreach (var (pattern, x) in new[] { (Spawner.SpawnPattern.Line, 0), (Spawner.SpawnPattern.Fill, 30) })
            {
                GameObject go = new GameObject(pattern.ToString());
                go.transform.position = new Vector3(x, 0, 10);
                Spawner s = go.AddComponent<Spawner>();
                s.prefabToSpawn = Resources.Load<GameObject>("Pillar");
                s.spawnPattern = pattern;
                s.span = 10;
                s.count = pattern == Spawner.SpawnPattern.Line ? 5 : 10;
            }
        });
        Engine.LoadNow("SpawnerScene");
        Run("wait 0.1");
        float[] Distances(string name)
        {
            Transform t = GameObject.Find(name).transform;
            return Enumerable.Range(0, t.childCount).Select(i => Vector3.Distance(t.GetChild(i).position, t.position)).OrderBy(d => d).ToArray();
        }
        // Five objects over a span of 10 sit at -5, -2.5, 0, 2.5 and 5 from the centre, all at the
        // spawner's z = 10, so the line runs along x.
        Assert.Equal(new[] { 0f, 2.5f, 2.5f, 5f, 5f }, Distances("Line"));
        Assert.All(GameObject.Find("Line").GetComponentsInChildren<Transform>(), t => Assert.Equal(10f, t.position.z));
        float[] fill = Distances("Fill");
        Assert.Equal(10, fill.Length);
        // Fill keeps all 10 within half the span (5, with rounding slack) and at least 0.5 from
        // the centre, exactly three on the rim.
        Assert.All(fill, d => Assert.InRange(d, 0.5f, 5.001f));
        Assert.Equal(3, fill.Count(d => d > 4.999f));
    }

    [Fact]
    public void FourSlotsAFifthItemDropsTheFourthAndDroppingUndoesEachBuff()
    {
        List<Item> items = Match(N.Belt, N.Fleece, N.Flute, N.Helmet, N.Helmet);
        items[4].name = "Helmet (1)";   // a second helmet, named apart as a scene's copy is: the bag refuses a same-named item
        foreach (Item item in items.Take(4)) Take(item);
        CharacterStats s = Stats(Me);
        // Belt adds 25 attack, Fleece makes energy gain 1.5, Flute adds 50 against monsters,
        // Helmet 25 armor.
        Assert.Equal((25, 1.5f, 50, 25), (s.attackBonus, s.energyGainRate, s.attackMonsterBonus, s.armor));
        Assert.Equal(new[] { "Icon_BeltofHippolyta", "Icon_GoldenFleece", "Icon_PansFlute", "Icon_Helmet" }, Slots);
        Assert.Equal(new[] { "Belt", "GoldenFleece", "PansFlute", "Helmet" },
            new[] { Bag.waistAttachment, Bag.backAttachment, Bag.legAttachment, Bag.headAttachment }.Select(r => r.sharedMesh.name));

        // A fifth item drops the fourth, here the first helmet, and takes its slot, so armor stays
        // 25 from the second helmet.
        Take(items[4]);
        Assert.True(items[3].gameObject.activeSelf);
        Assert.Equal(items.Take(3).Append(items[4]), Bag.items);
        Assert.Equal(25, s.armor);

        // Alpha5 to Alpha2 empty slots 4 to 1, each undoing only its own item's buff.
        Run("press Alpha5", "wait 0.1");
        Assert.Equal(0, s.armor);
        Run("press Alpha4", "wait 0.1");
        Assert.Equal(0, s.attackMonsterBonus);
        Run("press Alpha3", "wait 0.1");
        Assert.Equal(1f, s.energyGainRate);
        Run("press Alpha2", "wait 0.1");
        Assert.Equal(0, s.attackBonus);
        Assert.Empty(Bag.items);
        Assert.Equal(new[] { "rect", "rect", "rect", "rect" }, Slots);
        Assert.All(items, i => Assert.True(i.gameObject.activeSelf));
        Assert.All(new[] { Bag.waistAttachment, Bag.backAttachment, Bag.legAttachment }, r => Assert.Null(r.sharedMesh));
    }

    [Fact]
    public void FoodIsNotPickedUpAtFullHealthAndHealsUpToTheMaximum()
    {
        Item food = Match(N.AmbrosiaL)[0];
        Take(food);
        Assert.True(food.gameObject.activeSelf);
        Assert.Contains("Prompt: Press E to pick up Large Ambrosia\n", Run("show"));
        Stats(Me).HP = 90;
        // From 90 HP the large ambrosia ends at exactly 100, the maximum.
        Run("press E", "wait 0.1");
        Assert.False(food.gameObject.activeSelf);
        Assert.Equal(100, Stats(Me).HP);
    }

    [Fact]
    public void AnActiveItemIsReadyAgainOnlyAfterItsCooldownShownByTheSlotsFillAndNumber()
    {
        Take(Match(N.Sandals)[0]);
        Image slot = Slot("ActiveSlot");
        Assert.Equal(1f, slot.fillAmount);
        Assert.Equal(Color.white, slot.color);
        Run("press F", "wait 3.1");
        Assert.Equal(1f, Stats(Me).mvSpeed);
        // The second F, 3.1 s into the 10 s cooldown, is ignored: speed stays 1.
        string screen = Run("press F", "wait 2", "show");
        Assert.Equal(1f, Stats(Me).mvSpeed);
        Assert.Contains("ItemCooldown: 5\n", screen);
        // 5.1 s into the cooldown the number reads 5, the fill is 0.5 at one decimal and the slot
        // is tinted.
        Assert.Equal(0.5f, slot.fillAmount, 1);
        Assert.NotEqual(Color.white, slot.color);
        // At 10.1 s the cooldown is over: the number goes, the slot is full and white, and F gives
        // 1.5 speed again.
        screen = Run("wait 5", "show");
        Assert.DoesNotContain("ItemCooldown:", screen);
        Assert.Equal(1f, slot.fillAmount);
        Assert.Equal(Color.white, slot.color);
        Run("press F", "wait 0.1");
        Assert.Equal(1.5f, Stats(Me).mvSpeed);
    }
}
