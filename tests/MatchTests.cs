/*
 * Drives a full match in MainScene through the Host command interface, as a player would (clicks,
 * key holds and presses, cursor moves, waits), then reads game objects and the "show" screen dump
 * to check the rules. Each test calls Lobby or StartMatch first, and the helpers all act on that
 * one running match. Me, AI and the lookups find objects afresh on every call, so they follow
 * scene changes. HoldAI freezes the AI so that abilities can be aimed at a known spot. Release
 * undoes HoldAI.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The match in MainScene, played through the host as a player would; then the rules it rests on
public class MatchTests
{
    /// <summary>
    /// Runs the commands in order and keeps only the last one's output, so a "show" must come last
    /// for its screen to be returned.
    /// </summary>
    static string Run(params string[] commands)
    {
        string output = "";
        foreach (string c in commands) output = Host.Run(c);
        return output;
    }

    /// <summary>
    /// Formats with the invariant culture so the number always reaches Host with a '.' decimal
    /// point.
    /// </summary>
    static void Wait(float seconds) => Host.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    // hosts "arena" with the god and the AIs and plays: MainScene loads, its clock stands still until they are in
    static void Lobby(Abilities.God god, int ais)
    {
        Host.Start();
        Run("click PlayButton", "click HostButton", "wait 0.1", "type LobbyNameInput arena", "click ConfirmButton", "wait 1",
            "click HeroPortrait" + ((int)god + 1), "click ConfirmButton");
        // Each click adds one AI, so the match holds ais + 1 characters.
        for (int i = 0; i < ais; i++) Host.Run("click AddAIButton");
        Run("wait 0.1", "click PlayButton", "wait 0.1");
    }

    // ... and a second later they are in and the HUD shows
    static void StartMatch(Abilities.God god = Abilities.God.Zeus, int ais = 1)
    {
        Lobby(god, ais);
        // Lobby stops with the clock frozen, and the 1.1 s wait lets the players spawn and the HUD
        // appear.
        Wait(1.1f);
    }

    /// <summary>
    /// Re-read on every use, so it is null once the local player's character is gone.
    /// </summary>
    static GameObject Me => CharacterStats.localPlayerInstance;
    /// <summary>
    /// Finds one AI by its instance name; with several AIs only one of them is returned.
    /// </summary>
    static GameObject AI => GameObject.Find("AICharacter(Clone)");
    static CharacterStats Stats(GameObject go) => go.GetComponent<CharacterStats>();
    static Abilities Powers(GameObject go) => go.GetComponent<Abilities>();
    static Image Image(string name) => GameObject.Find(name).GetComponent<Image>();
    /// <summary>
    /// Gives the "name: text" line from the screen dump, or null when nothing of that name is on
    /// screen, which tests use to check that an element is hidden.
    /// </summary>
    static string Shown(string name) => Host.Run("show").Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
    /// <summary>
    /// Passes true so inactive children are searched too, which lets the lamp be found even when it
    /// has been switched off.
    /// </summary>
    static GameObject Lamp(GameObject character) => character.GetComponentsInChildren<DisableIfNotLocalPlayer>(true)[0].gameObject;
    /// <summary>
    /// Passes when the two points are less than within apart (0.1 by default) and prints both
    /// points when it fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.1f) => Assert.True((expected - actual).magnitude < within, "expected " + expected + ", was " + actual);

    // the cursor on a point of the ground
    static void Aim(Vector3 p)
    {
        // Only the screen x and y are sent; the depth in s.z is dropped because the cursor is a 2D
        // position.
        Vector3 s = Camera.main.WorldToScreenPoint(p);
        Host.Run(string.Format(CultureInfo.InvariantCulture, "cursor {0} {1}", s.x, s.y));
    }

    // holds the keys for a while; how far the player went
    internal static Vector3 Walk(float seconds, params string[] keys)
    {
        Vector3 from = Me.transform.position;
        foreach (string k in keys) Host.Run("hold " + k);
        Wait(seconds);
        foreach (string k in keys) Host.Run("release " + k);
        // The short wait after release lets the character come to rest before the distance is
        // measured.
        Wait(0.1f);
        return Me.transform.position - from;
    }

    // roots the AI as a flinch does (until Release), lets what it was doing end, and stands it at a point facing the player
    static GameObject HoldAI(Vector3 at)
    {
        GameObject ai = AI;
        Powers(ai).RootSelf();
        // With the agent off it no longer drives the transform, so the position set below holds.
        ai.GetComponent<NavMeshAgent>().enabled = false;
        // 1.6 s lets any attack or move already under way finish before the AI is placed.
        Wait(1.6f);
        ai.transform.position = at;
        // Faces the AI toward the player's current position so that its own attacks land on the
        // player.
        ai.transform.rotation = Quaternion.LookRotation(Me.transform.position - at);
        return ai;
    }

    static void Release(GameObject ai)
    {
        // Re-enables the agent before unrooting, which reverses the order HoldAI used.
        ai.GetComponent<NavMeshAgent>().enabled = true;
        Powers(ai).UnrootSelf();
    }

    // another client's character, as PUN makes it on this one: a Player that isn't ours
    static GameObject OtherPlayer(Vector3 at)
    {
        GameObject go = PhotonNetwork.Instantiate("Player", at, Quaternion.identity, 0);
        // An owner ID one above ours makes the view report isMine false, so the character behaves
        // as a remote player's.
        go.GetPhotonView().ownerId = PhotonNetwork.player.ID + 1;
        return go;
    }

    [Fact]
    public void TheMatchStartsWhenPlayerAndAIAreInAndTheHUDFollowsThePlayer()
    {
        Lobby(Abilities.God.Zeus, 1);
        Assert.Equal("MainScene", Engine.ActiveScene);
        // Before the 1.1 s wait the match is still in the lobby hold: time is frozen, there is no
        // HUD and no local player.
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("PlayersLeft", Host.Run("show"));
        Assert.True(Me == null);

        string screen = Run("wait 1.1", "show");
        Assert.Contains("PlayersLeft: 2", screen);
        Assert.Contains("TimeUntilShrink: 0:59", screen);
        Assert.Equal(1, Time.timeScale);
        // The local player spawns at (-10, 0, 0), which later tests use as their starting point.
        Near(new Vector3(-10, 0, 0), Me.transform.position);
        Assert.True(AI.GetPhotonView().isMine);
        CameraController cam = Camera.main.GetComponent<CameraController>();
        Assert.Same(Me, cam.player);
        // The camera sits at the player plus its offset rotated by its own rotation.
        Near(Me.transform.position + cam.transform.rotation * cam.offset, cam.transform.position);
        Assert.Same(Stats(Me), Object.FindObjectOfType<UI>().playerStats);
        Assert.Same(Stats(Me), Object.FindObjectOfType<UltBar>().playerStats);
        Assert.Same(Powers(Me), Object.FindObjectOfType<AbilitiesUI>().playerAbilities);
        Assert.Same(Me.GetComponent<Inventory>(), Object.FindObjectOfType<InventoryUI>().playerInventory);
        Assert.Equal("Zeus_Icon", Image("HeroImage").sprite.name);

        Assert.Equal(Color.red, Powers(Me).myBody.material.color);
        int local = LayerMask.NameToLayer("LocalPlayer");
        Assert.Equal(local, Me.layer);
        Assert.NotEqual(local, AI.layer);
        // The lamp lights only the LocalPlayer layer: with that layer at n, the mask is the single
        // bit 1 << n.
        Assert.Equal(1 << local, Lamp(Me).GetComponent<Light>().cullingMask);
        // The AI's lamp is switched off because that character is not the local player.
        Assert.False(Lamp(AI).activeSelf);
    }

    [Fact]
    public void WASDMovesRelativeToTheCameraShiftWalksAndThePlayerFacesTheCursor()
    {
        StartMatch();
        HoldAI(new Vector3(10, 0, 10));
        // The point (-10, 0, 5) is straight ahead in +z of the player at (-10, 0, 0), so the
        // player should turn to face forward.
        Aim(new Vector3(-10, 0, 5));
        Wait(0.1f);
        Near(Vector3.forward, Me.transform.forward);
        Aim(new Vector3(-15, 0, 0));
        Wait(0.1f);
        Near(Vector3.left, Me.transform.forward);

        Transform cam = Camera.main.transform;
        // Flattens the camera's forward onto the ground and renormalises it, since W moves along
        // the ground only.
        Vector3 forward = new Vector3(cam.forward.x, 0, cam.forward.z).normalized;
        // One second of W at 5 units per second gives 5 along the flattened camera forward.
        Near(5 * forward, Walk(1, "W"));
        Near(5 * cam.right, Walk(1, "D"));
        // Shift halves the speed: one second of S covers 2.5 units backward.
        Near(-2.5f * forward, Walk(1, "LeftShift", "S"));
    }

    [Fact]
    public void ZeusSlashesCountersDashesToTheCursorAndCallsLightning()
    {
        StartMatch(Abilities.God.Zeus);
        // Standing 1.5 units in front of the player puts the AI inside melee reach.
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        CharacterStats me = Stats(Me), foe = Stats(ai);
        Aim(ai.transform.position);
        Run("press Mouse0", "wait 0.5");
        // One slash deals 15: 100 → 85.
        Assert.Equal(85, foe.HP);

        Run("press Mouse1", "wait 0.1");
        Assert.True(me.isCounter);
        Assert.Equal("Counter", Powers(Me).myBody.material.name);
        Powers(ai).Primary();   // the AI strikes into the counter
        Wait(0.5f);
        // The countered blow of 15 goes back to the AI (85 → 70) and the player takes none.
        Assert.Equal(100, me.HP);
        Assert.Equal(70, foe.HP);
        Wait(1);
        // After the further second the counter has ended and the body colour is back.
        Assert.False(me.isCounter);
        Assert.Equal(Color.red, Powers(Me).myBody.material.color);

        ai.transform.position = new Vector3(-5, 0, 5);
        Run("cursor 613 301");   // its ray meets the ground about (-11.5, 0, -0.9), a hair below y = 0
        Run("press Space", "wait 0.1");
        Assert.True(Powers(Me).dashTrail.activeSelf);
        Wait(0.5f);
        Near(new Vector3(-11.48f, 0, -0.93f), Me.transform.position);
        Assert.False(Powers(Me).dashTrail.activeSelf);
        Wait(1);
        // Read after an extra second so any fall after the dash would show.
        Assert.Equal(0f, Me.transform.position.y);   // the floor holds it

        me.energy = me.maxEnergy;
        Aim(ai.transform.position);
        Run("hold R", "wait 0.1");
        Assert.NotNull(GameObject.Find("LightningIndicator"));
        Run("release R", "wait 1");
        // The bolt deals 45 (70 → 25); the energy check below shows the same 45 earned back.
        Assert.Equal(25, foe.HP);
        Assert.Equal(45, me.energy);   // all spent, then the bolt's damage earned back
    }

    [Fact]
    public void PoseidonJabsDragsATidalWaveSlowsWithTremorsAndBubbles()
    {
        StartMatch(Abilities.God.Poseidon);
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        CharacterStats me = Stats(Me), foe = Stats(ai);
        Aim(ai.transform.position);
        // The jab deals 20: 100 → 80.
        Run("press Mouse0", "wait 0.6");
        Assert.Equal(80, foe.HP);

        // Moves the foe out of the wave's path so the wave is measured alone.
        ai.transform.position = new Vector3(-5, 0, -5);
        Vector3 from = new Vector3(-10, 0, 2), to = new Vector3(-6, 0, 2);
        Aim(from);
        Run("hold Mouse1", "wait 0.1");
        Aim(to);
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("TidalWaveIndicator"));
        Run("release Mouse1", "wait 0.1");
        GameObject wave = Powers(Me).etherealParticle;
        Assert.True(wave.activeSelf);
        Vector3 p = wave.transform.position;
        Wait(0.3f);
        Vector3 travel = wave.transform.position - p;
        // 3 units in 0.3 s means the wave moves at about 10 units per second; the last argument is
        // a precision of one decimal place.
        Assert.Equal(3f, travel.magnitude, 1);
        // A dot product above 0.999 means the wave moves along the drag from `from` to `to`, which
        // here is +x.
        Assert.True(Vector3.Dot((to - from).normalized, travel.normalized) > 0.999f, "the wave went " + travel);
        Wait(0.6f);
        Assert.False(wave.activeSelf);
        // Once spent, the wave is inactive again and parented back to the player, ready for reuse.
        Assert.Same(Me.transform, wave.transform.parent);

        Aim(ai.transform.position);
        Run("press Space", "wait 0.1");
        // The tremor drops the foe's speed to 0.48, and about 2.6 s later it is back to 1.
        Assert.Equal(0.48f, foe.mvSpeed, 3);
        Wait(2.6f);
        Assert.Equal(1f, foe.mvSpeed, 3);

        ai.transform.position = new Vector3(-10, 0, 3);
        me.energy = me.maxEnergy;
        Run("hold R", "wait 0.1", "release R", "wait 2");
        // Inside its own bubble the player moves at 1.5.
        Assert.Equal(1.5f, me.mvSpeed, 3);
        Assert.Equal(70, foe.HP);
        Walk(1, "W");   // out of the bubble
        Assert.Equal(1f, me.mvSpeed, 3);
        Wait(3.5f);
        // The bubble keeps hurting the foe while it lasts (70 → 40), the player's health stays
        // full, and afterwards the bubble is gone.
        Assert.Equal(40, foe.HP);
        Assert.Equal(100, me.HP);
        Assert.False(Powers(Me).bubbleObject.activeSelf);

        Wait(1);
        Aim(ai.transform.position);
        Run("press Space", "wait 0.1");
        Tremor tremor = Powers(Me).tremorObject.GetComponent<Tremor>();
        // With the Tremor component disabled at once, the foe's speed must stay at 1 both inside
        // the area and after it leaves.
        tremor.enabled = false;
        Assert.Equal(1f, foe.mvSpeed, 3);
        ai.transform.position += new Vector3(0, 0, 20);   // then the foe leaves it
        Wait(0.1f);
        Assert.Equal(1f, foe.mvSpeed, 3);
    }

    [Fact]
    public void AthenaBashesRevealsTheMapParriesAndFlanks()
    {
        StartMatch(Abilities.God.Athena);
        GameObject ai = AI;
        CharacterStats me = Stats(Me), foe = Stats(ai);
        Aim(ai.transform.position);   // it walks up from its spawn and strikes into the parry
        // Waits at most 100 × 0.05 s = 5 s for the AI to come within 2.6 units of the player
        // before the parry is used.
        for (int i = 0; i < 100 && Vector3.Distance(ai.transform.position, Me.transform.position) > 2.6f; i++) Wait(0.05f);
        Vector3 from = Me.transform.position;
        Run("press Space", "wait 1.2");
        // A distance over 6 shows the parry was followed by a dash.
        Assert.True(Vector3.Distance(from, Me.transform.position) > 6, "no dash: " + Me.transform.position);
        // The parried strike costs the foe 15 (100 → 85) and the player nothing.
        Assert.Equal(85, foe.HP);
        Assert.Equal(100, me.HP);
        Assert.Equal(0f, Me.transform.position.y);

        HoldAI(Me.transform.position + new Vector3(0, 0, 1.5f));
        Aim(ai.transform.position);
        Run("press Mouse0", "wait 0.6");
        // The bash deals 25: 85 → 60.
        Assert.Equal(60, foe.HP);

        Transform foeBar = ai.GetComponent<HealthBar>().healthBarFill.transform.parent;
        Run("press Mouse1", "wait 0.3");
        // Mid-reveal, the field of view is between the normal 30 and the full 42.
        Assert.InRange(Camera.main.fieldOfView, 31f, 41.9f);
        Wait(0.4f);
        Assert.Equal(42f, Camera.main.fieldOfView);
        // While the map is revealed the camera is at 42° and the foe's health bar is scaled up to
        // 4; after 2 s both return to 30° and 1.
        Assert.Equal(4f, foeBar.localScale.x);
        Wait(2);
        Assert.Equal(30f, Camera.main.fieldOfView);
        Assert.Equal(1f, foeBar.localScale.x);

        ai.transform.position = Me.transform.position + new Vector3(0, 0, -1.5f);
        me.energy = me.maxEnergy;
        Aim(ai.transform.position);
        Run("hold R", "wait 0.1");
        Assert.NotNull(GameObject.Find("FlankIndicator"));
        Run("release R", "wait 1");
        AthenaMinionControl[] minions = Object.FindObjectsOfType<AthenaMinionControl>();
        // The ultimate makes three minions, all aimed at the AI, and they have already hurt it.
        Assert.Equal(3, minions.Length);
        Assert.All(minions, m => Assert.Equal("AthenaMinion(Clone)", m.name));
        Assert.All(minions, m => Assert.Same(ai.transform, m.target));
        Assert.True(foe.HP < 60);
        float[] z = minions.Select(m => m.transform.position.z).ToArray();
        ai.transform.position += new Vector3(0, 0, -6);
        Wait(2);
        // After the target moves 6 units in -z, each minion must have followed it by more than 3.
        for (int i = 0; i < 3; i++) Assert.True(minions[i].transform.position.z < z[i] - 3, "minion " + i + " stayed");
        Assert.False(Powers(Me).ultCollider.activeSelf);

        me.energy = me.maxEnergy;   // cast again where nobody stands: no new minions
        Aim(Me.transform.position + new Vector3(8, 0, 8));
        Run("hold R", "wait 0.1", "release R", "wait 1.5");
        // Still three minions: a cast with no foe in range adds none.
        Assert.Equal(3, Object.FindObjectsOfType<AthenaMinionControl>().Length);
    }

    [Theory]
    [InlineData(Abilities.God.Zeus, 1.5f, 6f, 7.5f, "8")]
    [InlineData(Abilities.God.Poseidon, 2f, 4f, 10f, "10")]
    [InlineData(Abilities.God.Athena, 1.5f, 15f, 4f, "4")]
    public void EachGodsCooldownsGreyTheIconAndCountDown(Abilities.God god, float primary, float secondary, float defence, string shown)
    {
        StartMatch(god);
        HoldAI(new Vector3(10, 0, 10));
        Abilities mine = Powers(Me);
        // Slots are primary, secondary, defence and ultimate; the ultimate slot has no timed
        // cooldown.
        Assert.Equal(new[] { primary, secondary, defence, 0f }, mine.cooldowns);
        AbilitiesUI ui = Object.FindObjectOfType<AbilitiesUI>();
        Image icon = Image("DefenseIcon");

        Aim(new Vector3(-10, 0, 3));
        Run("press Space", "wait 0.1");
        // After 0.1 s the text rounds the remaining time up: Zeus 7.4 → "8", Poseidon 9.9 → "10",
        // Athena 3.9 → "4".
        Assert.Equal("Cooldown: " + shown, Shown("Cooldown"));
        Assert.Equal(ui.disabledColor, icon.color);
        Assert.InRange(icon.fillAmount, 0f, 0.05f);
        // Lands at 0.5 s left, when the text shows tenths; the fill is then (defence - 0.5) /
        // defence, e.g. Athena 3.5 / 4 = 0.875, Zeus 7 / 7.5 ≈ 0.93.
        Wait(defence - 0.6f);
        Assert.Equal("Cooldown: 0.5", Shown("Cooldown"));
        Assert.InRange(icon.fillAmount, 0.8f, 0.99f);
        Wait(1);
        // After one more second the cooldown is over: the text is gone and the icon is full and
        // back in its enabled colour.
        Assert.Null(Shown("Cooldown"));
        Assert.Equal(ui.enabledColor, icon.color);
        Assert.Equal(1f, icon.fillAmount);
    }

    [Fact]
    public void EnergyComesFromDamageDealtAndTheUltimateNeedsAllOfIt()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        CharacterStats me = Stats(Me), foe = Stats(ai);
        AbilitiesUI ui = Object.FindObjectOfType<AbilitiesUI>();
        Aim(ai.transform.position);
        Run("hold R", "wait 0.1");
        // With no energy, holding R shows no indicator and releasing it does nothing.
        Assert.Null(GameObject.Find("LightningIndicator"));
        Run("release R", "wait 1");
        Assert.Equal(100, foe.HP);
        Assert.Equal(ui.disabledColor, Image("UltimateIcon").color);

        Run("press Mouse0", "wait 0.5");
        // Energy equals the damage dealt: one 15-point slash gives 15, which fills each bar to 15
        // / 100.
        Assert.Equal(15, me.energy);
        foreach (string bar in new[] { "UltBar", "UltAbility", "Ring" }) Assert.Equal(0.15f, Image(bar).fillAmount, 3);

        me.energy = me.maxEnergy - 1;
        Run("wait 2", "hold R", "wait 0.1", "release R", "wait 1");
        Assert.Equal(85, foe.HP);
        // One point short of the maximum is still not enough: no bolt is cast (foe stays at 85)
        // and no energy is spent.
        Assert.Equal(me.maxEnergy - 1, me.energy);

        me.energy = me.maxEnergy;
        Wait(0.1f);
        Assert.Equal(ui.enabledColor, Image("UltimateIcon").color);
        // A full bar lights the icon in its enabled colour and shows the ready marker.
        Assert.NotNull(GameObject.Find("UltReady"));
    }

    [Fact]
    public void DamageScalesWithBonusArmourAndMonsterBonusGivesEnergyAndACounterReflectsIt()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 3));
        CharacterStats me = Stats(Me), foe = Stats(ai);
        me.attackBonus = 20;
        foe.armor = 10;
        InflictDamage.DoDamage(ai, 20, me);
        Assert.Equal(78, foe.HP);          // 20 x (1 + (20 - 10) / 100)
        Assert.Equal(20, me.energy);       // energy from the damage before bonuses
        Assert.Same(me, foe.lastToHit);

        ai.tag = "Creature";
        me.attackMonsterBonus = 50;
        InflictDamage.DoDamage(ai, 20, me);
        // 78 - 33 = 45, since the 22 from the bonus and armour is multiplied by 1.5 against a
        // "Creature".
        Assert.Equal(45, foe.HP);          // 22 x 1.5 on a monster
        ai.tag = "Player";
        me.energy = 90;
        InflictDamage.DoDamage(ai, 20, me);
        // Back on a "Player" the hit is 22 again: 45 → 23.
        Assert.Equal(23, foe.HP);
        Assert.Equal(100, me.energy);      // no more than the maximum

        foe.isCounter = true;
        me.armor = 5;
        InflictDamage.DoDamage(ai, 20, me);
        // The foe in counter takes nothing (stays at 23), and the reflected 23 lands on the
        // attacker as computed below.
        Assert.Equal(23, foe.HP);
        Assert.Equal(77, me.HP);           // 20 x (1 + (20 - 5) / 100), back on the attacker
        // The countering foe gets energy equal to the base damage, 20, and becomes the attacker's
        // last hitter.
        Assert.Equal(20, foe.energy);
        Assert.Same(foe, me.lastToHit);
        Assert.True(Powers(ai).counterVisual.isPlaying);
    }

    [Fact]
    public void ABlowKnocksBackFlinchesAndSounds()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 3));
        // Records the log length so that only sound messages logged after this point are checked.
        int seen = Debug.history.Count;
        Vector3 from = Me.transform.position;
        InflictDamage.DoDamage(Me, 30, Stats(ai), Resources.Load<AudioClip>("Audio/hit"));
        Wait(0.1f);
        // The AI stands in +z of the player, so the blow pushes the player toward -z.
        Assert.True(Me.transform.position.z < from.z - 0.05f, "not knocked back: " + Me.transform.position);
        Assert.True(Me.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Flinch"));
        // During the flinch the Player component is off, and it is back on after about a second.
        Assert.False(Me.GetComponent<Player>().enabled);
        Assert.Contains("Sound: hit", Debug.history.Skip(seen));
        Assert.Contains("Sound: hurt", Debug.history.Skip(seen));
        Wait(1.1f);
        Assert.True(Me.GetComponent<Player>().enabled);
    }

    [Fact]
    public void HealthBarsDamageNumbersTheFullHealthNoteAndBloodShowAfterAHit()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        HealthBar foeBar = ai.GetComponent<HealthBar>();
        IndicateFullHealth note = Object.FindObjectOfType<IndicateFullHealth>();
        Assert.Equal("HealthNoteText: (FULL HEALTH)", Shown("HealthNoteText"));
        Assert.Equal(Color.green, note.background.color);
        // At full health the foe's bar is hidden and no blood is shown.
        Assert.False(foeBar.healthBarCanvas.activeSelf);
        Assert.Null(GameObject.Find("BloodSplatter"));

        Aim(ai.transform.position);
        Run("press Mouse0", "wait 0.4");
        // The slash shows a floating -15 and reveals the foe's bar at 85 / 100.
        Assert.Equal("Number: -15", Shown("Number"));
        Assert.True(foeBar.healthBarCanvas.activeSelf);
        Assert.Equal(0.85f, foeBar.healthBarFill.fillAmount, 3);

        Powers(ai).Primary();
        Wait(0.4f);
        // Once the player is hurt, the note asks for ambrosia and blood appears.
        Assert.Equal("HealthNoteText: Pick up ambrosia to heal", Shown("HealthNoteText"));
        Assert.NotNull(GameObject.Find("BloodSplatter"));

        Wait(1.5f);
        // About 1.5 s later the number, the foe's bar and the blood are all gone.
        Assert.Null(Shown("Number"));
        Assert.False(foeBar.healthBarCanvas.activeSelf);
        Assert.Null(GameObject.Find("BloodSplatter"));
    }

    [Fact]
    public void TheHUDTrailsTheHealthBarWithAWhiteBarAndTellsTheShrink()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        Assert.Equal("PlayersLeft: 2", Shown("PlayersLeft"));
        Powers(ai).Primary();
        Wait(0.4f);
        Assert.Equal(0.85f, Image("HealthBar").fillAmount, 3);
        // The white bar lags: it stays full for about a second, then slides down to meet the red
        // bar at 0.85 within about half a second.
        Assert.Equal(1f, Image("WhiteHealthBar").fillAmount);   // it waits a second
        Wait(1.1f);
        Assert.InRange(Image("WhiteHealthBar").fillAmount, 0.86f, 0.99f);
        Wait(0.5f);
        Assert.Equal(0.85f, Image("WhiteHealthBar").fillAmount, 3);

        GameController.Instance.shrinking = true;
        Wait(0.1f);
        Assert.Equal("TimeUntilShrink: NOW!", Shown("TimeUntilShrink"));
        GameController.Instance.shrinking = false;
        Wait(0.1f);
        // Any remaining time in the 50s is accepted, since the exact second depends on how long
        // the test has run.
        Assert.Matches("^TimeUntilShrink: 0:5[0-9]$", Shown("TimeUntilShrink"));
    }

    [Fact]
    public void AKilledAIDiesThenGoesAndTheLastOneStandingWinsWithItsKills()
    {
        StartMatch();
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        Stats(ai).HP = 10;
        int seen = Debug.history.Count;
        Aim(ai.transform.position);
        Run("press Mouse0", "wait 0.5");
        // The killed AI still exists while its death animation plays.
        Assert.True(ai != null);
        Assert.True(ai.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PlayerDeath"));
        Assert.Contains("dead AICharacter(Clone)", Debug.history.Skip(seen));
        Assert.Contains("Sound: death", Debug.history.Skip(seen));
        Assert.Equal(1, Stats(Me).kills);

        string screen = Run("wait 1", "show");
        // A second later the AI is gone and the win screen has frozen time.
        Assert.True(ai == null);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("WinTitle: VICTORY", screen);
        Assert.Contains("KillCount: Kills: 1", screen);
        Assert.Contains("GameOver: Returning to the main menu...", screen);
        Assert.DoesNotContain("PlayersLeft", screen);
        Wait(1.5f);
        // The victory screen stays for more than 1.5 s; 3 s after it appeared the main menu is
        // loaded.
        Assert.Equal("MainScene", Engine.ActiveScene);
        Wait(1.5f);
        Assert.Equal("MainMenuScene", Engine.ActiveScene);
    }

    [Fact]
    public void LosingShowsPlacementAndKillsAndSpectatingOnlyAIsReturnsToTheMenu()
    {
        StartMatch(Abilities.God.Zeus, 2);
        Assert.Equal("PlayersLeft: 3", Shown("PlayersLeft"));
        GameObject ai = HoldAI(new Vector3(-10, 0, 1.5f));
        // The AI's 15-point strike will take the player from 10 to below zero.
        Stats(Me).HP = 10;
        Powers(ai).Primary();
        string screen = Run("wait 1.5", "show");
        Assert.True(Me == null);
        Assert.Contains("LossTitle: DEFEAT", screen);
        // With two AIs the match starts with 3 players; dying first puts the player in 3rd.
        Assert.Contains("Placement: 3RD PLACE", screen);
        Assert.Contains("KillCount: Kills: 0", screen);
        Assert.Contains("[button] SpectateButton: Spectate", screen);
        // Unlike the win screen, the loss screen leaves time running so the match can go on being
        // watched.
        Assert.Equal(1, Time.timeScale);
        Run("click SpectateButton", "wait 0.1");   // only AIs are left, and AIs are not spectated
        Assert.Equal("MainMenuScene", Engine.ActiveScene);
    }

    [Theory]
    [InlineData(2, "2ND PLACE")]
    [InlineData(3, "3RD PLACE")]
    [InlineData(11, "11TH PLACE")]
    public void ThePlacementNamesTheRankAmongThoseLeft(int left, string placement)
    {
        StartMatch();
        // Sets the players-left count by hand so the loss screen's placement text can be checked
        // alone, including the "TH" form for 11.
        UI.numPlayersLeft = left;
        GameObject screen = Object.Instantiate(GameController.Instance.endMenuLoss);
        screen.SetActive(true);
        Assert.Equal(placement, screen.GetComponent<UILoss>().Placement.text);
    }

    [Fact]
    public void SpectatingFollowsTheOthersAnyKeyCyclesAndWithNobodyLeftItReturnsToTheMenu()
    {
        StartMatch();
        HoldAI(new Vector3(10, 0, 10));
        // Three remote players plus the local player and the AI make five in the match.
        GameObject[] others = { OtherPlayer(new Vector3(0, 0, -20)), OtherPlayer(new Vector3(-20, 0, -20)), OtherPlayer(new Vector3(-20, 0, 0)) };
        Wait(0.1f);
        Stats(Me).HP = 0;
        // The local player dies first of five, which gives 5th place.
        Assert.Contains("Placement: 5TH PLACE", Run("wait 1.2", "show"));
        CameraController cam = Camera.main.GetComponent<CameraController>();

        Run("click SpectateButton", "wait 0.1");
        Assert.Same(others[0], cam.player);
        Assert.True(Lamp(others[0]).activeSelf);
        Run("press Space", "wait 0.1");
        // Space and Mouse0 both move the camera to the next remaining player, and only the watched
        // player's lamp is on.
        Assert.Same(others[1], cam.player);
        Assert.False(Lamp(others[0]).activeSelf);
        Run("press Mouse0", "wait 0.1");
        Assert.Same(others[2], cam.player);
        PhotonNetwork.Destroy(others[2]);   // that player leaves the match
        Run("wait 0.1", "press Space", "wait 0.1");
        // With others[2] removed, the cycle continues over the two who are left.
        Assert.Same(others[1], cam.player);
        Run("press Space", "wait 0.1");
        Assert.Same(others[0], cam.player);

        Stats(others[0]).HP = 0;
        Wait(0.1f);
        // When the watched player dies, the camera moves to the one still alive; with none left
        // the main menu loads.
        Assert.Same(others[1], cam.player);
        Stats(others[1]).HP = 0;
        Wait(0.1f);
        Assert.Equal("MainMenuScene", Engine.ActiveScene);
    }

    [Fact]
    public void EscapePausesThePlayersControlUntilResume()
    {
        StartMatch();
        HoldAI(new Vector3(10, 0, 10));
        string screen = Run("press Escape", "wait 0.1", "show");
        Assert.Contains("PauseTitle: Paused", screen);
        Assert.Contains("[button] ResumeButton: Resume", screen);
        Host.Run("press Mouse0");
        // While paused, clicks and movement keys are ignored: the primary cooldown does not start
        // and the player does not move.
        Near(Vector3.zero, Walk(0.5f, "W"), 0.01f);
        Assert.Equal(0f, Powers(Me).timeUntilReady[0]);
        Assert.Equal(1, Time.timeScale);   // the match itself runs on

        Run("click ResumeButton", "wait 0.1");
        Assert.Null(Shown("PauseTitle"));
        Assert.True(Walk(0.5f, "W").magnitude > 2);
        // A second Escape closes the menu again and gives control back.
        Run("press Escape", "wait 0.1", "press Escape", "wait 0.1");
        Assert.Null(Shown("PauseTitle"));
        Assert.True(Me.GetComponent<Player>().enabled);
    }

    [Fact]
    public void TheRingHalvesEachIntervalAndBurnsWhoeverIsOutside()
    {
        StartMatch();
        HoldAI(new Vector3(10, 0, 10));
        CharacterStats me = Stats(Me);
        Me.transform.position = new Vector3(-40, 0, -40);   // 56.6 from the centre: out of the round ring
        Wait(1.05f);
        Assert.True(me.isOutofBounds);
        // Burning outside the ring takes 20 in the first 1.05 s.
        Assert.Equal(80, me.HP);
        Me.transform.position = new Vector3(-10, 0, 0);
        Wait(1.5f);
        Assert.False(me.isOutofBounds);
        // Back inside, the burning stops and health stays at 80.
        Assert.Equal(80, me.HP);

        Shrink ring = Object.FindObjectOfType<Shrink>();
        // Waits until 9.5 s remain of the UITime countdown, so the clock reads 0:09.
        Wait(GameController.Instance.UITime - 9.5f);
        Assert.Equal("TimeUntilShrink: 0:09", Shown("TimeUntilShrink"));
        Wait(9);
        // 0.5 s after the countdown reaches zero, the shrink has started and the text reads NOW!
        Assert.Equal("TimeUntilShrink: 1:00", Shown("TimeUntilShrink"));   // its last second
        Wait(1);
        Assert.True(GameController.Instance.shrinking);
        Assert.Equal("TimeUntilShrink: NOW!", Shown("TimeUntilShrink"));
        Wait(30);
        // Halfway through the 60 s shrink, the scale is near 0.75, between 1 and 0.5.
        Assert.InRange(ring.transform.localScale.x, 0.7f, 0.8f);
        Wait(30.2f);
        Assert.False(GameController.Instance.shrinking);
        Assert.Equal("TimeUntilShrink: 0:59", Shown("TimeUntilShrink"));
        // The ring ends at half size in x and z while keeping its height; the minimap ring is
        // halved on every axis.
        Near(new Vector3(0.5f, 1, 0.5f), ring.transform.localScale, 0.001f);
        Near(new Vector3(0.5f, 0.5f, 0.5f), ring.miniMap.transform.localScale, 0.001f);
        // The burning edge's radius is half of 52.5: 26.25.
        Assert.Equal(26.25f, ring.fireEdge.shape.radius, 1);

        Walk(4, "S", "A");   // west, past the fire at x = -26.25
        Assert.True(me.isOutofBounds);
        // Outside the smaller ring the player loses 10 a second: 80 → 70 → 60.
        Assert.Equal(70, me.HP);
        Wait(1);
        Assert.Equal(60, me.HP);
        Walk(1, "W", "D");
        Assert.False(me.isOutofBounds);
        int hp = me.HP;
        Wait(1.5f);
        Assert.Equal(hp, me.HP);
    }

    [Fact]
    public void TheMinimapArrowFollowsThePlayer()
    {
        StartMatch();
        HoldAI(new Vector3(10, 0, 10));
        Transform arrow = GameObject.Find("Arrow").transform;
        // The arrow sits at the player's ground (x, z) divided by 52.5 and times 100; at x = -10
        // that is about -19.05.
        Near(new Vector3(-10 / 52.5f * 100, 0, 0), arrow.localPosition);
        Aim(new Vector3(-10, 0, 3));
        Run("press Space", "wait 0.6");
        Near(new Vector3(Me.transform.position.x, Me.transform.position.z, 0) / 52.5f * 100, arrow.localPosition);
        // The dash toward +z moves the arrow up the minimap.
        Assert.True(arrow.localPosition.y > 5);
    }

    [Theory]
    [InlineData(Abilities.God.Zeus, true)]
    [InlineData(Abilities.God.Poseidon, false)]
    public void TheAINoticesChasesAndStrikesUsingItsDefenceUnlessPoseidon(Abilities.God god, bool defends)
    {
        StartMatch(god);
        GameObject ai = AI;
        AICharacterControl control = ai.GetComponent<AICharacterControl>();
        Assert.Same(Me.transform, control.target);
        float distance = (ai.transform.position - Me.transform.position).magnitude;
        Wait(1);
        Assert.True((ai.transform.position - Me.transform.position).magnitude < distance);
        Assert.True(Stats(Me).HP < 100);
        // Slot 2 is the defence cooldown: it has started only if the AI defended, which Zeus's AI
        // does and Poseidon's does not.
        Assert.Equal(defends, Powers(ai).timeUntilReady[2] > 0);

        Me.transform.position = new Vector3(20, 0, 20);   // out of its sight
        Wait(0.1f);
        Assert.Null(control.target);
        Vector3 stands = ai.transform.position;
        Wait(1);
        // The AI without a target stays within 0.3 units of where it stood.
        Near(stands, ai.transform.position, 0.3f);

        GameObject replica = PhotonNetwork.Instantiate("AICharacter", Me.transform.position + new Vector3(5, 0, 0), Quaternion.identity, 0);
        replica.GetPhotonView().ownerId = PhotonNetwork.player.ID + 1;
        Wait(0.1f);
        replica.GetPhotonView().RPC("SetGod", PhotonTargets.All, god);   // as its owner sends it
        Wait(0.5f);
        Assert.NotNull(replica.GetComponent<AICharacterControl>().target);
        // A copy owned by another client picks the player as its target, but after SetGod it has
        // not used its defence.
        Assert.Equal(0f, Powers(replica).timeUntilReady[2]);
    }

    [Fact]
    public void TheAIHeadsBackWhenOutOfBounds()
    {
        StartMatch();
        // (45, 0, 45) is about 63.6 from the centre, outside the 52.5 ring.
        GameObject ai = HoldAI(new Vector3(45, 0, 45));
        Release(ai);
        Wait(0.1f);
        Assert.True(Stats(ai).isOutofBounds);
        Wait(4);
        Vector3 p = ai.transform.position;
        // Within 4 s the released AI is back inside a radius of 53 and no longer marked out of
        // bounds.
        Assert.True(p.magnitude < 53, "still out at " + p);
        Assert.False(Stats(ai).isOutofBounds);
    }
}
