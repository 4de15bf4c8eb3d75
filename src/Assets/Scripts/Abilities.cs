/*
 * Gives a networked character one of three god loadouts and runs its four abilities: a primary
 * attack, a secondary, a defense move and an energy-gated ultimate. The owning client sends its
 * chosen god in Start through the SetGod RPC, and each client then builds that god's cooldowns,
 * animator, weapon and sounds. Only the local player's Update reads mouse and keyboard input; it
 * turns that input into RPCs sent to all clients. Each client runs those RPCs through
 * ActivateAbilityIfReady against its own timers, and then starts a coroutine for the god's effect.
 * RootSelf and UnrootSelf use a shared counter to hold movement control off while dashes and casts
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start reads CharacterStats into playerStats, and IsAbilityReady, Counter and the bubble speed
/// boost all use it, so the component must be present.
/// </summary>
[RequireComponent(typeof(CharacterStats))]
public class Abilities : Photon.PunBehaviour, IPunObservable {

    /// <summary>
    /// Sets the length of both the cooldowns and timeUntilReady arrays; slots 0 to 2 are timed
    /// abilities and slot 3 is the ultimate.
    /// </summary>
    public static readonly int numAbilities = 4;
    public enum God {
        Zeus, Poseidon, Athena, Me
    }
    /// <summary>
    /// This slot is ready when energy is full rather than when a timer runs out, so its cooldown
    /// entry is never used by IsAbilityReady.
    /// </summary>
    private static readonly int ultAbilityNumber = 3;

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
    }

    /// <summary>
    /// Seconds each ability waits after it fires, set per god by SetCooldowns; it stays null until
    /// SetGod runs, so no ability can fire before then.
    /// </summary>
    public float[] cooldowns {
        get; private set;
    }
    /// <summary>
    /// Seconds left before each ability is ready again, counted down every frame by Cooldown and
    /// kept at zero or above.
    /// </summary>
    public float[] timeUntilReady {
        get; private set;
    }
    public God god;
    public GameObject hand;
    public GameObject attackCollider;
    public GameObject poseidonAttackCollider;
    public GameObject athenaAttackCollider;
    public GameObject secondaryCollider;
    public GameObject attackUltCollider;
    public SpriteRenderer attackVisual;
    public SpriteRenderer poseidonAttackVisual;
    public SpriteRenderer athenaAttackVisual;
    public GameObject dashTrail;
    public GameObject weaponTrail;
    public ParticleSystem counterVisual;
    public GameObject secondaryVisual;
    public GameObject etherealParticle;
    public GameObject tremorObject;
    public GameObject bubbleObject;
    public SkinnedMeshRenderer myBody;
    public GameObject ultIndicator;
    /// <summary>
    /// While true, the Zeus or Athena ultimate indicator coroutine keeps following the cursor;
    /// Ultimate sets it false to end that loop.
    /// </summary>
    private bool ultIndicatorBool;
    public GameObject tidalWaveIndicator;
    /// <summary>
    /// While true, TidalWaveIndicator keeps aiming; Secondary clears it for Poseidon, which ends
    /// the aiming loop.
    /// </summary>
    private bool tidalWaveIndicatorBool;
    public Material[] counterMats;
    public Material[] waterMats;
    public Light globalLight;
    public GameObject ultCastIndicator;
    public GameObject ultTargetIndicator;
    public GameObject ultCollider;

    public GameObject weapon {
        get; private set;
    }

    private CharacterStats playerStats;
    private AbilitySounds sounds;

    private static readonly int rightMouseButton = 1;
    private static readonly int leftMouseButton = 0;
    
    /// <summary>
    /// Runs on every client because Start sends it to PhotonTargets.All, so each copy of this
    /// character builds the same loadout.
    /// </summary>
    [PunRPC]
    private void SetGod(God god) {
        this.god = god;

        SetCooldowns();
        SetAnimationController();
        SetWeapon();
        // The sound swap runs as a coroutine because this RPC may arrive before Start has found
        // the AbilitySounds component.
        StartCoroutine(SetSounds(god));
    }

    private IEnumerator SetSounds(God god) {
        while (sounds == null) yield return null;
        if (god == God.Poseidon) {
            sounds.secondarySounds[0] = Resources.Load<AudioClip>("Audio/tidalWave1");
        }
    }

    private void SetWeapon() {
        Animator animator = GetComponent<Animator>();

        // Each case loads a weapon prefab as a child of the hand and places it with fixed local
        // offsets; God.Me matches no case and gets no weapon.
        switch (god) {
            case God.Zeus:
                GameObject sword = Resources.Load<GameObject>("Weapons/Sword");
                weapon = Instantiate(sword, hand.transform);
                weapon.transform.localPosition = new Vector3(-0.016f, 0.082f, 0f);
                weapon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                // Only Zeus's sword supplies a weaponTrail, taken from the prefab's first child.
                weaponTrail = weapon.transform.GetChild(0).gameObject;
                break;
            case God.Poseidon:
                GameObject trident = Resources.Load<GameObject>("Weapons/Trident");
                weapon = Instantiate(trident, hand.transform);
                weapon.transform.localPosition = new Vector3(-0.016f, 0.082f, 0f);
                weapon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                break;
            case God.Athena:
                GameObject shield = Resources.Load<GameObject>("Weapons/Aegis");
                weapon = Instantiate(shield, hand.transform);
                weapon.transform.localPosition = new Vector3(0.007f, 0.015f, 0.043f);
                weapon.transform.localEulerAngles = new Vector3(0f, 80f, 20f);

                // The shield's damage is given this character's stats but starts off;
                // ShieldCounter turns it on only while AthenaDash runs.
                InflictDamage damage = weapon.GetComponent<InflictDamage>();
                damage.myStats = playerStats;
                damage.enabled = false;

                break;
        }
    }

    private void SetAnimationController() {
        Animator animator = GetComponent<Animator>();

        switch (god) {
            case God.Zeus:
                // Zeus keeps whatever controller the Animator already has.
                break;
            case God.Poseidon:
                animator.runtimeAnimatorController =
                    Resources.Load<RuntimeAnimatorController>("Models/Animations/PoseidonAnimationController");
                break;
            case God.Athena:
                animator.runtimeAnimatorController =
                    Resources.Load<RuntimeAnimatorController>("Models/Animations/AthenaAnimationController");
                break;
        }
    }

    private void SetCooldowns() {
        // A new array starts at all zeros, so God.Me, which matches no case, ends up with no
        // cooldowns.
        cooldowns = new float[numAbilities];

        switch (god) {
            case God.Zeus:
                cooldowns[0] = 1.5f;
                cooldowns[1] = 6f;
                cooldowns[2] = 7.5f;
                // The ultimate has a cooldown of zero because its readiness comes from energy.
                cooldowns[3] = 0f;
                break;
            case God.Poseidon:
                cooldowns[0] = 2f;
                cooldowns[1] = 4f;
                cooldowns[2] = 10f;
                cooldowns[3] = 0f;
                break;
            case God.Athena:
                cooldowns[0] = 1.5f;
                cooldowns[1] = 15f;
                cooldowns[2] = 4f;
                cooldowns[3] = 0f;
                break;
        }
    }

    /// <summary>
    /// Runs on every client's copy of the character, so remote copies reject RPCs for abilities
    /// that are still cooling down.
    /// </summary>
    private void Cooldown() {
        for (int i = 0; i < numAbilities; ++i) {
            if (timeUntilReady[i] > 0f) {
                timeUntilReady[i] -= Time.deltaTime;
            }

            // The clamp matters because IsAbilityReady tests for exactly 0. For example, 0.01 left
            // minus a 0.016 frame gives -0.006, which this resets to 0.
            if (timeUntilReady[i] < 0f) {
                timeUntilReady[i] = 0f;
            }
        }
    }

    // Use this for initialization
    void Start() {
        // Every timer starts at zero, so each ability is ready as soon as SetGod has filled in the
        // cooldowns.
        timeUntilReady = new float[numAbilities];
        playerStats = GetComponent<CharacterStats>();

        Killable killable = GetComponent<Killable>();
        if (killable != null) {
            // Killable raises OnDeath and passes the dead object; the handler only uses it to shut
            // this character's attacks down.
            killable.OnDeath += OnDeath;
        }

        ultIndicatorBool = false;
        tidalWaveIndicatorBool = false;

        sounds = GetComponent<AbilitySounds>();
        // Only the owner announces the god, and that one RPC sets up every client's copy.
        if (photonView.isMine) {
            photonView.RPC("SetGod", PhotonTargets.All, GameController.selectedGod);
        }
    }

    private void OnDeath(GameObject deadThing) {
        if (attackCollider != null) {
            attackCollider.GetComponent<Collider>().enabled = false;
        }
        if (poseidonAttackCollider != null) {
            poseidonAttackCollider.GetComponent<Collider>().enabled = false;
        }
        if (athenaAttackCollider != null) {
            athenaAttackCollider.GetComponent<Collider>().enabled = false;
        }

        // Turning the component off stops Update, which ends both the cooldown countdown and input
        // reading for this character.
        enabled = false;
    }

    /// <summary>
    /// Casts a ray from the mouse through the camera onto the ground plane y = 0 and sends the hit
    /// point as the RPC's single argument, so every client uses the same world point. If the ray
    /// misses the plane, for example when it runs parallel to it, no RPC is sent.
    /// </summary>
    private void RPCWithCursorWorldPos(string rpc) {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);

        float distance = 0f;
        if (hPlane.Raycast(camRay, out distance)) {
            Vector3 worldPos = camRay.GetPoint(distance);
            photonView.RPC(rpc, PhotonTargets.All, worldPos);
        }
    }

    // Update is called once per frame
    void Update() {
        // Counting down before the local-player check keeps the timers moving on remote copies as
        // well.
        Cooldown();

        if (gameObject != CharacterStats.localPlayerInstance) {
            return;
        }
        

        // The RPC goes out on every frame the button is held, and ActivateAbilityIfReady lets
        // through only the calls made while the cooldown is at zero.
        if (Input.GetMouseButton(leftMouseButton)) {
            photonView.RPC("Primary", PhotonTargets.All);
        }
        if (Input.GetMouseButtonDown(rightMouseButton)) {
            switch (god) {
                case God.Poseidon:
                    if (IsAbilityReady(1)) {
                        // For Poseidon, pressing the button only starts aiming, and only when the
                        // wave is ready; the wave itself is sent on release.
                        StartCoroutine(TidalWaveIndicator());
                    }
                    break;
                case God.Zeus:
                    // The RPC takes a params array, so a single null argument has to be wrapped in
                    // an object array to reach Secondary as its one parameter.
                    photonView.RPC("Secondary", PhotonTargets.All, new object[] { null });
                    break;
                case God.Athena:
                    photonView.RPC("Secondary", PhotonTargets.All, new object[] { null });
                    break;
                default:
                    photonView.RPC("Secondary", PhotonTargets.All, new object[] { null });
                    break;
            }
        }
        if (Input.GetMouseButtonUp(rightMouseButton)) {
            if (god == God.Poseidon) {
                // The origin and direction are nested in an inner array so they arrive as one
                // object; Secondary casts it back and reads index 0 as the origin and index 1 as
                // the direction. Both values were set by TidalWaveIndicator on this client only.
                photonView.RPC("Secondary", PhotonTargets.All, new object[] { new object[] { tidalWaveOrigin, tidalWaveDirection } });
            }
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            RPCWithCursorWorldPos("Defense");
        }

        if (Input.GetKeyDown(KeyCode.R)) {
            // Pressing R only shows an aim marker, and only when energy is full; the cast happens
            // when R is released.
            UltimateIndicator();
        }
        if (Input.GetKeyUp(KeyCode.R)) {
            switch (god) {
                case God.Zeus:
                    RPCWithCursorWorldPos("Ultimate");
                    break;
                case God.Poseidon:
                    // Poseidon's bubble is centered on the caster, so it needs no cursor point.
                    photonView.RPC("Ultimate", PhotonTargets.All, new object[] { null });
                    break;
                case God.Athena:
                    RPCWithCursorWorldPos("Ultimate");
                    break;
                default:
                    photonView.RPC("Ultimate", PhotonTargets.All, new object[] { null });
                    break;
            }
        }
    }

    /// <summary>
    /// Counts how many active effects are holding the character in place. Nested roots, such as a
    /// cast that starts during another rooted move, give control back only when the last one
    /// releases.
    /// </summary>
    private int rootCount = 0;
    public void RootSelf() {
        // Movement is turned off only on the move from 0 to 1. A Player component is used if there
        // is one; otherwise AICharacterControl is used.
        if (++rootCount == 1) {
            Player player = GetComponent<Player>();
            if (player != null) {
                player.enabled = false;
            }
            else {
                AICharacterControl ai = GetComponent<AICharacterControl>();
                if (ai != null) {
                    ai.enabled = false;
                }
            }
        }
    }

    public void UnrootSelf() {
        // Control is restored only when the count drops back to 0, so calls must come in matched
        // pairs with RootSelf.
        if (--rootCount == 0) {
            Player player = GetComponent<Player>();
            if (player != null) {
                player.enabled = true;
            } else {
                AICharacterControl ai = GetComponent<AICharacterControl>();
                if (ai != null) {
                    ai.enabled = true;
                }
            }
        }
    }

    public bool IsAbilityReady(int abilityNumber) {
        if (abilityNumber == ultAbilityNumber) {
            // The ultimate needs energy to equal its maximum exactly, not just come close to it.
            return playerStats.energy == playerStats.maxEnergy;
        }
        else {
            // Valid indices run from 0 to numAbilities - 1; an index outside that range throws
            // from the array.
            return timeUntilReady[abilityNumber] == 0f;
        }
    }

    /// <summary>
    /// Checks readiness and pays the cost in one step. A timed ability has its timer reset to its
    /// cooldown (Zeus's secondary goes to 6 seconds), and the ultimate subtracts maxEnergy, taking
    /// full energy down to 0.
    /// </summary>
    private bool ActivateAbilityIfReady(int abilityNumber) {
        bool avail = IsAbilityReady(abilityNumber);

        if (avail) {
            if (abilityNumber == ultAbilityNumber) {
                playerStats.energy -= playerStats.maxEnergy;
            }
            else {
                timeUntilReady[abilityNumber] = cooldowns[abilityNumber];
            }
        }

        return avail;
    }

    [PunRPC]
    public void Primary() {
        // Each client runs this check against its own timers, so the attack plays only where the
        // ability is off cooldown.
        if (ActivateAbilityIfReady(0)) {
            if (sounds != null) sounds.PlayAbilitySound(0);
            switch (god) {
                case God.Zeus:
                    StartCoroutine(SwordSlash());
                    break;
                case God.Poseidon:
                    StartCoroutine(TridentJab());
                    break;
                case God.Athena:
                    StartCoroutine(ShieldBash());
                    break;
            }
        }
    }

    [PunRPC]
    public void Secondary(object parameters) {
        if (ActivateAbilityIfReady(1)) {
            if (sounds != null) sounds.PlayAbilitySound(1);
            switch (god) {
                case God.Zeus:
                    StartCoroutine(Counter());
                    break;
                case God.Poseidon:
                    // Clearing the flag ends the TidalWaveIndicator loop on the client that
                    // started it.
                    tidalWaveIndicatorBool = false;        // turn off indicator

                    object[] parms = (object[])parameters;
                    Vector3 origin = (Vector3)parms[0];
                    Vector3 dir = (Vector3)parms[1];

                    StartCoroutine(TidalWave(origin, dir));
                    break;
                case God.Athena:
                    // The map reveal changes only the local camera, light and health bars, so only
                    // the owner's client runs it.
                    if (photonView.isMine) {
                        StartCoroutine(MapReveal());
                    }
                    break;
            }
        }
    }

    [PunRPC]
    public void Defense(object parameters) {
        if (ActivateAbilityIfReady(2)) {
            if (sounds != null) sounds.PlayAbilitySound(2);
            switch (god) {
                case God.Zeus:
                    // The parameter is the cursor's ground point sent by RPCWithCursorWorldPos;
                    // Athena's case ignores it.
                    Vector3 worldPos = (Vector3)parameters;
                    StartCoroutine(Dash(worldPos));
                    break;
                case God.Poseidon:
                    worldPos = (Vector3)parameters;
                    StartCoroutine(Tremors(worldPos));
                    break;
                case God.Athena:
                    StartCoroutine(ShieldCounter());
                    break;
            }
        }
    }

    [PunRPC]
    public void Ultimate(object parameters) {
        if (ActivateAbilityIfReady(ultAbilityNumber)) {
            if (sounds != null) sounds.PlayAbilitySound(3);
            switch (god) {
                case God.Zeus:
                    // Turning the indicator flag off before casting ends the cursor-following
                    // indicator coroutine.
                    ultIndicatorBool = false;
                    Vector3 worldPos = (Vector3)parameters;
                    StartCoroutine(LightningBolt(worldPos));
                    break;
                case God.Poseidon:
                    ultIndicatorBool = false;
                    StartCoroutine(Bubble());
                    break;
                case God.Athena:
                    ultIndicatorBool = false;
                    worldPos = (Vector3)parameters;
                    StartCoroutine(Flank(worldPos));
                    break;
            }
        }
    }

    public void UltimateIndicator() {
        // Poseidon's indicator coroutine finishes after one frame, so only the Zeus and Athena
        // markers follow the cursor.
        if (IsAbilityReady(ultAbilityNumber)) {
            switch (god) {
                case God.Zeus:
                    ultIndicatorBool = true;
                    StartCoroutine(LightningBoltIndicator());
                    break;
                case God.Poseidon:
                    ultIndicatorBool = true;
                    StartCoroutine(BubbleIndicator());
                    break;
                case God.Athena:
                    ultIndicatorBool = true;
                    StartCoroutine(FlankIndicator());
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the character toward the target at 15 units per second for at most 0.35 seconds, so it
    /// covers up to 5.25 units. The dash stops early once it is within 0.005 of the target, or once
    /// the dot product with the starting direction turns non-positive, which means it has passed
    /// the target.
    /// </summary>
    private IEnumerator Dash(Vector3 target) {
        float duration = 0.35f;
        float speed = 15f;
        float startTime = Time.time;

        // check for walls to stop the forward movement
        Vector3 forward = (target - transform.position);
        forward.Normalize();

        RootSelf();
        dashTrail.SetActive(true);
        while (Time.time - startTime < duration &&
               (target - transform.position).magnitude > 0.005f &&
               Vector3.Dot(target - transform.position, forward) > 0f) {

            float distance = speed * Time.deltaTime;
            RaycastHit hitInfo;
            // A short ray at knee height checks whether the next step is clear. Hits tagged Player
            // do not block movement; any other hit skips this frame's step, but the loop still
            // runs until its time runs out.
            if (Physics.Raycast(transform.position + 0.25f * Vector3.up, forward, out hitInfo, distance)) {
                if (hitInfo.transform.tag == "Player") {
                    transform.position += distance * forward;
                }
            }
            else {
                transform.position += distance * forward;
            }
            yield return null;
        }
        UnrootSelf();
        // The trail stays on for its own fade time after the dash so it can fade out before it is
        // hidden.
        yield return new WaitForSeconds(dashTrail.GetComponent<TrailRenderer>().time);
        dashTrail.SetActive(false);
    }

    private IEnumerator SwordSlash() {
        // Plays the slash on animator layer 1 and waits 0.25 seconds before the hitbox appears.
        GetComponent<Animator>().Play("PlayerSwordSlash", 1);
        yield return new WaitForSeconds(.25f);

        float duration = 0.075f;
        float speed = 10f;
        float startTime = Time.time;
        attackCollider.SetActive(true);
        Vector3 startPos = attackCollider.transform.localPosition;

        // dynamically set hit radius for readability
        CapsuleCollider collider = attackCollider.GetComponent<Collider>() as CapsuleCollider;
        if (collider != null) {
            collider.radius = 1f;
            collider.center = 0.25f * Vector3.forward;
        }

        Color color = attackVisual.color;
        // Over 0.075 seconds the visual's alpha rises from 0 to 1 while the collider moves forward
        // about 10 × 0.075 = 0.75 units. The second loop fades it out and moves it back over the
        // same time.
        while (Time.time - startTime < duration) {
            color = attackVisual.color;
            color.a = (Time.time - startTime) / duration;
            attackVisual.color = color;

            attackCollider.transform.localPosition += speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        while (Time.time - startTime < 2 * duration) {
            color = attackVisual.color;
            color.a = 1f - (Time.time - startTime - duration) / duration;
            attackVisual.color = color;

            attackCollider.transform.localPosition -= speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        color.a = 0f;
        attackVisual.color = color;
        // Frame deltas don't add up to exactly the same distance out and back, so the saved start
        // position is restored directly.
        attackCollider.transform.localPosition = startPos;

        if (collider != null) {
            // Shrinks the capsule back to its idle size before the collider is turned off.
            collider.radius = 0.1f;
            collider.center = Vector3.zero;
        }
        attackCollider.SetActive(false);
    }

    private IEnumerator Counter() {
        Material[] startMats = myBody.materials;
        myBody.materials = counterMats;

        float duration = 1.2f;
        float startTime = Time.time;
        // The counter lasts 1.2 seconds; the body shows the counter materials during that time and
        // gets its saved materials back afterward.
        playerStats.isCounter = true;
        while (Time.time - startTime < duration) {
            yield return null;
        }
        playerStats.isCounter = false;

        myBody.materials = startMats;
    }

    private IEnumerator LightningBolt(Vector3 worldPos) {
        // The caster is held still for the whole cast: 0.5 seconds of animation and then 0.15
        // seconds with the hitbox active.
        RootSelf();
        GetComponent<Animator>().Play("PlayerZeusUlt", 0);
        yield return new WaitForSeconds(0.5f);

        float duration = 0.15f;
        float startTime = Time.time;
        attackUltCollider.SetActive(true);
        Vector3 startPos = attackUltCollider.transform.localPosition;
        // The collider is moved in world space to the targeted point, and its local position is
        // restored afterward so the next cast starts from the same place.
        attackUltCollider.transform.position = worldPos;

        // dynamically set hit radius for readability
        CapsuleCollider collider = attackUltCollider.GetComponent<Collider>() as CapsuleCollider;
        if (collider != null) {
            collider.radius = 2f;
        }

        InflictDamage damageInflictor = attackUltCollider.GetComponent<InflictDamage>();
        if (damageInflictor != null) {
            // Sets the strike's damage to 45 before it overlaps anything.
            damageInflictor.SetDamage(45, false);
        }

        while (Time.time - startTime < duration) {
            yield return null;
        }
        attackUltCollider.transform.localPosition = startPos;

        if (collider != null) {
            // The strike area goes from a radius of 2 during the hit to 0.01 at rest.
            collider.radius = 0.01f;
        }
        attackUltCollider.SetActive(false);
        UnrootSelf();
    }

    private IEnumerator LightningBoltIndicator() {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);

        float distance = 0f;
        // If the first cursor ray misses the ground plane, the indicator never appears and the
        // coroutine ends at once.
        if (hPlane.Raycast(camRay, out distance)) {
            Vector3 worldPos = camRay.GetPoint(distance);
            ultIndicator.SetActive(true);
            Vector3 startPos = ultIndicator.transform.localPosition;
            // Moves the marker to the cursor every frame until Ultimate clears ultIndicatorBool.
            while (ultIndicatorBool) {
                camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                hPlane.Raycast(camRay, out distance);
                worldPos = camRay.GetPoint(distance);
                ultIndicator.transform.position = worldPos;
                yield return null;
            }

            ultIndicator.transform.localPosition = startPos;
            ultIndicator.SetActive(false);
        }
    }

    private IEnumerator TridentJab() {
        Quaternion endRotation = Quaternion.Euler(0, 0, 20);
        // The weapon's starting rotation is saved so it can be restored once the jab finishes.
        Quaternion startRotation = weapon.transform.localRotation;

        GetComponent<Animator>().Play("PlayerTridentJab", 1);
        yield return new WaitForSeconds(.25f);

        float duration = 0.15f;
        float speed = 10f;
        float startTime = Time.time;
        poseidonAttackCollider.SetActive(true);
        poseidonAttackCollider.GetComponent<InflictDamage>().enabled = true;
        Vector3 startPos = poseidonAttackCollider.transform.localPosition;

        // dynamically set hit size for readability
        BoxCollider collider = poseidonAttackCollider.GetComponent<Collider>() as BoxCollider;
        if (collider != null) {
            collider.size = new Vector3(0.5f, 1f, 2f);
            collider.center = 0.5f * Vector3.forward;
        }

        Color color = poseidonAttackVisual.color;
        while (Time.time - startTime < duration) {
            color = poseidonAttackVisual.color;
            color.a = (Time.time - startTime) / duration;
            poseidonAttackVisual.color = color;

            float animationTime = GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).normalizedTime;
            // Turns layer 1's normalized animation time into a rise and fall from 0 to 1 and back.
            // For example, 0.25 gives 0.5, 0.5 gives 1, and 0.75 gives 0.5, so the trident tilts
            // toward 20 degrees on Z and back again.
            float t = (animationTime > 0.5f) ? (1f - animationTime) / 0.5f : animationTime / 0.5f;
            weapon.transform.localRotation = Quaternion.Slerp(startRotation, endRotation, t);
            // Pushes the hitbox forward about 10 × 0.15 = 1.5 units during the first phase, then
            // pulls it back during the second.
            poseidonAttackCollider.transform.localPosition += speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        while (Time.time - startTime < 2 * duration) {
            color = poseidonAttackVisual.color;
            color.a = 1f - (Time.time - startTime - duration) / duration;
            poseidonAttackVisual.color = color;
            poseidonAttackCollider.transform.localPosition -= speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        color.a = 0f;
        poseidonAttackVisual.color = color;
        poseidonAttackCollider.transform.localPosition = startPos;
        
        if (collider != null) {
            collider.size = Vector3.zero;
            collider.center = Vector3.zero;
        }

        weapon.transform.localRotation = startRotation;
        poseidonAttackCollider.SetActive(false);
    }

    private IEnumerator Tremors(Vector3 worldPos) {
        float duration = 2.5f;
        float startTime = Time.time;

        tremorObject.SetActive(true);
        Transform oldParent = tremorObject.transform.parent;
        // Reparenting to the character's own parent leaves the tremor at worldPos for 2.5 seconds
        // instead of moving with the character.
        tremorObject.transform.parent = transform.parent;
        tremorObject.transform.position = worldPos;
        while (Time.time - startTime < duration) {
            yield return null;
        }

        tremorObject.transform.parent = oldParent;
        tremorObject.SetActive(false);
    }

    private IEnumerator TidalWaveIndicator() {
        Transform oldParent = tidalWaveIndicator.transform.parent;
        // Detached so the arrow's position and rotation stay in world space while the character
        // moves.
        tidalWaveIndicator.transform.SetParent(null);

        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);

        float distance = 0f;
        bool originSet = false;
        if (hPlane.Raycast(camRay, out distance)) {
            Vector3 worldPos = camRay.GetPoint(distance);
            if (!originSet) {
                // The origin is fixed at the cursor point from when the button went down; only the
                // direction changes after that.
                tidalWaveOrigin = worldPos;
                tidalWaveIndicator.transform.position = tidalWaveOrigin;
                originSet = true;
            }
            tidalWaveIndicator.SetActive(true);
            tidalWaveIndicatorBool = true;
            while (tidalWaveIndicatorBool) {
                camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                hPlane.Raycast(camRay, out distance);
                worldPos = camRay.GetPoint(distance);
                // Flattening to the origin's height keeps the direction horizontal.
                worldPos.y = tidalWaveOrigin.y;

                tidalWaveDirection = worldPos - tidalWaveOrigin;
                // LookRotation needs a non-zero vector, so the arrow keeps its last heading while
                // the cursor is on the origin.
                if (tidalWaveDirection.magnitude > 0.001f) {
                    // face the direction of the indicator
                    tidalWaveIndicator.transform.rotation = Quaternion.LookRotation(tidalWaveDirection);
                }

                yield return null;
            }

            tidalWaveIndicator.transform.SetParent(oldParent);
            tidalWaveIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Written only on the local client while aiming, then sent inside the Secondary RPC so that
    /// remote clients get them as parameters.
    /// </summary>
    private Vector3 tidalWaveOrigin;
    private Vector3 tidalWaveDirection;
    private IEnumerator TidalWave(Vector3 worldPos, Vector3 direction) {
        etherealParticle.SetActive(true);
        Transform oldParent = etherealParticle.transform.parent;
        // Detached so the wave moves in world space whatever the caster does.
        etherealParticle.transform.SetParent(null);
        etherealParticle.GetComponent<InflictDamage>().enabled = true;
        etherealParticle.transform.position = worldPos;

        float duration = 0.8f;
        float speed = 10f;
        float startTime = Time.time;
        while (Time.time - startTime < duration) {
            // Moves 10 × 0.8 = 8 units along the normalized direction. A zero direction normalizes
            // to zero, so in that case the wave stays at its origin.
            etherealParticle.transform.position += (speed * Time.deltaTime * direction.normalized);
            yield return null;
        }

        // Returned to its original parent and hidden so the next cast can use it again.
        etherealParticle.transform.SetParent(oldParent);
        etherealParticle.SetActive(false);
    }

    /// <summary>
    /// Records whether the bubble's speed boost is currently applied, so the boost is never applied
    /// twice or removed twice.
    /// </summary>
    private bool bubbleSpeedUp = false;
    private void BubbleSpeedCheck(float unaffectedMoveSpeed) {
        float multiplier = 1.5f;
        // Counts the character as inside when it is closer than half the bubble's X scale.
        // Entering multiplies mvSpeed by 1.5, for example from 4 to 6, and leaving divides it back
        // to 4.
        if ((transform.position - bubbleObject.transform.position).magnitude < 0.5f * bubbleObject.transform.localScale.x) {
            if (!bubbleSpeedUp) {
                playerStats.mvSpeed *= multiplier;
                bubbleSpeedUp = true;
            }
        } else if (bubbleSpeedUp) {
            playerStats.mvSpeed /= multiplier;
            bubbleSpeedUp = false;
        }
    }

    private IEnumerator Bubble() {
        float expandDuration = 0.8f;
        float stayDuration = 4f;

        bubbleObject.SetActive(true);
        Transform oldParent = bubbleObject.transform.parent;
        bubbleObject.transform.parent = transform.parent;
        float startTime = Time.time;
        // The full scale is read from the object before it is zeroed, so the end of the coroutine
        // has to restore that scale for the next cast to grow to.
        Vector3 endScale = bubbleObject.transform.localScale;
        bubbleObject.transform.localScale = Vector3.zero;

        float lerpWeight = 0f;
        // Grows from zero to full size over 0.8 seconds; Vector3.Lerp clamps weights above 1, so
        // the final frame lands exactly on endScale.
        while (lerpWeight < 1f) {
            lerpWeight = (Time.time - startTime) / expandDuration;
            bubbleObject.transform.localScale = Vector3.Lerp(Vector3.zero, endScale, lerpWeight);
            yield return null;
        }
        bubbleObject.transform.localScale = endScale;

        startTime = Time.time;
        while (Time.time - startTime < stayDuration) {
            BubbleSpeedCheck(playerStats.mvSpeed);
            yield return null;
        }
        // If the caster is still inside when the bubble ends, the boost is removed here, because
        // the per-frame check is no longer running.
        if (bubbleSpeedUp) {
            playerStats.mvSpeed /= 1.5f;
            bubbleSpeedUp = false;
        }

        startTime = Time.time;
        lerpWeight = 0f;
        while (lerpWeight < 1f) {
            lerpWeight = (Time.time - startTime) / expandDuration;
            bubbleObject.transform.localScale = Vector3.Lerp(endScale, Vector3.zero, lerpWeight);
            yield return null;
        }
        // Resetting to full scale after the shrink gives the next cast the right target size.
        bubbleObject.transform.localScale = endScale;
        bubbleObject.transform.parent = oldParent;
        bubbleObject.transform.localPosition = Vector3.zero;
        bubbleObject.SetActive(false);
    }

    private IEnumerator BubbleIndicator() {
        yield return null;
    }

    private IEnumerator ShieldBash() {
        Animator animator = GetComponent<Animator>();
        // Works like SwordSlash, with a 0.75 radius, and it also turns on the collider's
        // InflictDamage when it starts.
        animator.Play("PlayerShieldSmack", 1);
        yield return new WaitForSeconds(.25f);

        float duration = 0.075f;
        float speed = 10f;
        float startTime = Time.time;
        athenaAttackCollider.SetActive(true);
        athenaAttackCollider.GetComponent<InflictDamage>().enabled = true;
        Vector3 startPos = athenaAttackCollider.transform.localPosition;

        // dynamically set hit radius for readability
        CapsuleCollider collider = athenaAttackCollider.GetComponent<Collider>() as CapsuleCollider;
        if (collider != null) {
            collider.radius = 0.75f;
            collider.center = 0.25f * Vector3.forward;
        }

        Color color = athenaAttackVisual.color;
        while (Time.time - startTime < duration) {
            color = athenaAttackVisual.color;
            color.a = (Time.time - startTime) / duration;
            athenaAttackVisual.color = color;

            athenaAttackCollider.transform.localPosition += speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        while (Time.time - startTime < 2 * duration) {
            color = athenaAttackVisual.color;
            color.a = 1f - (Time.time - startTime - duration) / duration;
            athenaAttackVisual.color = color;

            athenaAttackCollider.transform.localPosition -= speed * Vector3.forward * Time.deltaTime;
            yield return null;
        }
        color.a = 0f;
        athenaAttackVisual.color = color;
        athenaAttackCollider.transform.localPosition = startPos;

        if (collider != null) {
            collider.radius = 0.1f;
            collider.center = Vector3.zero;
        }
        athenaAttackCollider.SetActive(false);
    }

    private IEnumerator MapReveal() {
        float transitionDuration = 0.5f;
        float holdDuration = 1f;

        // The camera zooms to a field of view of 42 over 0.5 seconds while the global light rises
        // from 0 to 1. If the camera already starts at 42 or wider, this loop is skipped.
        int endFov = 42;
        float oldFov = Camera.main.fieldOfView;
        float startTime = Time.time;

        if (globalLight != null) {
            globalLight.gameObject.SetActive(true);
            globalLight.intensity = 0;
        }

        GetComponent<Animator>().Play("PlayerMapReveal", 0);
        while (Camera.main.fieldOfView < endFov) {
            float t = (Time.time - startTime) / transitionDuration;
            Camera.main.fieldOfView = Mathf.Lerp(oldFov, endFov, t);
            if (globalLight != null) {
                globalLight.intensity = Mathf.Lerp(0f, 1f, t);
            }
            yield return null;
        }

        HealthBar[] healthBars = FindObjectsOfType<HealthBar>();
        foreach (HealthBar bar in healthBars) {
            // Enlarges by four times the health bars of every other player tagged Player,
            // excluding the local one.
            if (bar.tag == "Player" && bar.gameObject != CharacterStats.localPlayerInstance) {
                bar.timer = holdDuration;
                bar.healthBarFill.transform.parent.localScale *= 4f;
            }
        }
        startTime = Time.time;
        // The reveal holds for 1 second, or ends sooner if the right mouse button is pressed.
        while (Time.time - startTime < holdDuration && !Input.GetMouseButtonDown(rightMouseButton)) {
            yield return null;
        }
        foreach (HealthBar bar in healthBars) {
            // The null check skips bars whose objects were destroyed during the hold.
            if (bar != null && bar.tag == "Player" && bar.gameObject != CharacterStats.localPlayerInstance) {
                bar.healthBarFill.transform.parent.localScale /= 4f;
            }
        }

        startTime = Time.time;
        // Mathf.Lerp clamps its weight, so after 0.5 seconds the field of view reaches oldFov and
        // the loop ends; the value is then set exactly and the light is turned off.
        while (Camera.main.fieldOfView > oldFov) {
            float t = (Time.time - startTime) / transitionDuration;
            Camera.main.fieldOfView = Mathf.Lerp(endFov, oldFov, t);
            if (globalLight != null) {
                globalLight.intensity = Mathf.Lerp(1f, 0f, t);
            }
            yield return null;
        }
        Camera.main.fieldOfView = oldFov;
        if (globalLight != null) {
            globalLight.gameObject.SetActive(false);
        }
    }

    private IEnumerator ShieldCounter() {
        RootSelf();
        Animator animator = GetComponent<Animator>();    
        animator.Play("PlayerShieldBash", 0);

        Collider col = GetComponent<Collider>();
        // The character's own collider is off for the whole counter window.
        col.enabled = false;

        // Animator.Play takes effect on a later update, so this waits until layer 0 actually
        // reports the PlayerShieldBash state.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerShieldBash"))
            yield return null;

        OnHit onHit = weapon.GetComponent<OnHit>();
        onHit.enabled = true;
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerShieldBash")) {
            // The first hit seen by the shield's OnHit turns the counter into AthenaDash, with the
            // shield's damage turned on during the dash, and then ends the window. If nothing hits
            // before the animation leaves the state, there is no dash.
            if (onHit.hit) {
                onHit.hit = false;
                onHit.enabled = false;

                InflictDamage d = weapon.GetComponent<InflictDamage>();
                d.disableOnHit = false;
                d.enabled = true;
                // Yielding on the nested coroutine pauses this one until the dash ends, so the
                // character stays rooted and its collider stays off the whole time.
                yield return AthenaDash();
                d.disableOnHit = true;
                d.enabled = false;

                break;
            }

            yield return null;
        }

        col.enabled = true;
        UnrootSelf();
    }

    /// <summary>
    /// Moves along the facing direction at 8 units per second for 0.85 seconds, about 6.8 units,
    /// using the same wall check as Dash.
    /// </summary>
    private IEnumerator AthenaDash() {
        float duration = 0.85f;
        float speed = 8f;
        float startTime = Time.time;

        // check for walls to stop the forward movement
        Vector3 forward = transform.forward;
        forward.Normalize();
        while (Time.time - startTime < duration) {
            float distance = speed * Time.deltaTime;
            RaycastHit hitInfo;
            if (Physics.Raycast(transform.position + 0.25f * Vector3.up, forward, out hitInfo, distance)) {
                if (hitInfo.transform.tag == "Player") {
                    transform.position += distance * forward;
                }
            }
            else {
                transform.position += distance * forward;
            }
            yield return null;
        }
    }

    private IEnumerator Flank(Vector3 worldPos) {
        RootSelf();
        Animator animator = GetComponent<Animator>();
        animator.Play("PlayerAthenaUlt", 0);

        // Waits until layer 0 is in PlayerAthenaUlt, then places the ult collider at the targeted
        // point.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerAthenaUlt"))
            yield return null;

        ultCollider.SetActive(true);
        ultCollider.transform.position = worldPos;

        OnHit hitDetector = ultCollider.GetComponent<OnHit>();
        // OnHit's flag may still hold a value from the last cast, so it is cleared before the new
        // check begins.
        hitDetector.hit = false;   // a hit of an earlier cast doesn't count
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerAthenaUlt")) {
            if (hitDetector.hit) {
                break;
            }

            yield return null;
        }

        ultCollider.SetActive(false);
        UnrootSelf();
        // Only the owner spawns and tracks the minions, because PhotonNetwork.Instantiate creates
        // them on all clients.
        if (hitDetector.hit && photonView.isMine) {
            Abilities hitterAbilities = hitDetector.hitter.GetComponent<Abilities>();
            if (hitterAbilities && hitterAbilities.ultTargetIndicator != null) {
                hitterAbilities.ultTargetIndicator.SetActive(true);
            }

            GameObject left = PhotonNetwork.Instantiate("AthenaMinion", Vector3.zero, Quaternion.identity, 0);
            GameObject right = PhotonNetwork.Instantiate("AthenaMinion", Vector3.zero, Quaternion.identity, 0);
            GameObject rear = PhotonNetwork.Instantiate("AthenaMinion", Vector3.zero, Quaternion.identity, 0);

            // Each minion gets the hit target, the caster and its own flank side: left, right or
            // rear.
            left.GetComponent<AthenaMinionControl>().Initialize(hitDetector.hitter.transform, transform, AthenaMinionControl.Flank.Left);
            right.GetComponent<AthenaMinionControl>().Initialize(hitDetector.hitter.transform, transform, AthenaMinionControl.Flank.Right);
            rear.GetComponent<AthenaMinionControl>().Initialize(hitDetector.hitter.transform, transform, AthenaMinionControl.Flank.Rear);

            // Waits while the target still exists and at least one minion is alive; Unity objects
            // compare equal to null once destroyed.
            while (hitDetector.hitter != null && (left != null || right != null || rear != null)) {
                yield return null;
            }

            // Minions still alive when the target is gone are destroyed across the network.
            if (left != null) PhotonNetwork.Destroy(left);
            if (right != null) PhotonNetwork.Destroy(right);
            if (rear != null) PhotonNetwork.Destroy(rear);

            if (hitterAbilities && hitterAbilities.ultTargetIndicator != null) {
                hitterAbilities.ultTargetIndicator.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works like LightningBoltIndicator, but moves ultCastIndicator instead and puts it back at
    /// its saved local position when ultIndicatorBool is cleared.
    /// </summary>
    private IEnumerator FlankIndicator() {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);

        float distance = 0f;
        if (hPlane.Raycast(camRay, out distance)) {
            Vector3 worldPos = camRay.GetPoint(distance);
            ultCastIndicator.SetActive(true);
            Vector3 startPos = ultCastIndicator.transform.localPosition;
            while (ultIndicatorBool) {
                camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                hPlane.Raycast(camRay, out distance);
                worldPos = camRay.GetPoint(distance);
                ultCastIndicator.transform.position = worldPos;
                yield return null;
            }

            ultCastIndicator.transform.localPosition = startPos;
            ultCastIndicator.SetActive(false);
        }
    }
}
