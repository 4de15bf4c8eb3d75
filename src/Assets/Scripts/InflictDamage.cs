/*
 * Deals damage to objects carrying CharacterStats when they touch this trigger. Damage lands once
 * on entry, or, with overTime set, every interval seconds while the object stays inside. The
 * static DoDamage scales damage by attack bonus and armor, reflects it onto the attacker when the
 * target is countering, and grants energy. It then starts HitFeedback on whichever character took
 * the damage, which plays sound and particles, applies knockback and runs a flinch. Colliders in
 * explicitIgnoreList are never hit, and disableOnHit stops damage after the first landed hit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class InflictDamage : MonoBehaviour
{
    /// <summary>
    /// Hides Behaviour.enabled; the trigger handlers check this field, so clearing it stops damage
    /// while the component keeps receiving callbacks.
    /// </summary>
    public bool enabled = true;
    public List<Collider> explicitIgnoreList;
    public int damage;
    public float interval = 0.5f;
    public bool overTime;
    public bool disableOnHit;
    public CharacterStats myStats;
    public AudioClip hitSound;
    public bool flinch = true;
    public bool knockback = true;

    public void SetDamage(int damage, bool overTime)
    {
        this.damage = damage;
        this.overTime = overTime;
    }

    /// <summary>
    /// Returns true when other may be damaged, meaning it matches no entry in explicitIgnoreList;
    /// the list must be non-null.
    /// </summary>
    private bool CheckIgnore(Collider other)
    {
        foreach (Collider item in explicitIgnoreList)
        {
            if (other.Equals(item))
            {
                return false;
            }
        }
        return true;
    }

    public static void DoDamage(GameObject other, int damage, CharacterStats myStats, AudioClip hitSound = null, bool knockback = true, bool flinch = true, InflictDamage disableOnHit = null)
    {
        CharacterStats stats = other.GetComponent<CharacterStats>();
        // Requires a target with CharacterStats that is not the attacker, and a known attacker.
        if (stats != null && stats != myStats && myStats != null)
        {
            // Negative HP on either side blocks the hit; exactly 0 HP still allows it.
            if (stats.HP < 0 || myStats.HP < 0)
            {
                return;
            }
            // A countering target turns the hit back onto the attacker, scaled by the attacker's
            // own bonus and armor: damage 20, bonus 10, armor 30 gives 20 * 0.8 = 16. The energy
            // gain still goes to the countering target.
            if (stats.isCounter)
            {
                myStats.lastToHit = stats;
                int modifiedDamage = Mathf.RoundToInt(damage * (1 + ((myStats.attackBonus - myStats.armor) / 100f)));
                myStats.HP -= modifiedDamage;
                // Energy gain uses the unmodified damage and is capped: rate 0.5 on damage 20 adds
                // 10, up to maxEnergy.
                stats.energy = Mathf.Min(stats.energy + Mathf.RoundToInt(stats.energyGainRate * damage), stats.maxEnergy);

                myStats.StartCoroutine(HitFeedback(myStats, stats, modifiedDamage, hitSound, knockback, flinch, dueToCounter: true));
            }
            else
            {
                stats.lastToHit = myStats;
                // Damage 20, attackBonus 10 and target armor 5 give 20 * 1.05 = 21; against a
                // Creature with attackMonsterBonus 20 that becomes round(21 * 1.2) = 25.
                int modifiedDamage = Mathf.RoundToInt(damage * (1 + (myStats.attackBonus - stats.armor) / 100f));
                if (other.tag == "Creature")
                {
                    modifiedDamage = Mathf.RoundToInt(modifiedDamage * (1 + myStats.attackMonsterBonus / 100f));
                }
                stats.HP -= modifiedDamage;
                myStats.energy = Mathf.Min(myStats.energy + Mathf.RoundToInt(myStats.energyGainRate * damage), myStats.maxEnergy);

                // The coroutine runs on the damaged character, so it stops if that object is
                // destroyed.
                stats.StartCoroutine(HitFeedback(stats, myStats, modifiedDamage, hitSound, knockback, flinch));
            }
            if (disableOnHit != null)
            {
                disableOnHit.enabled = false;
            }
        }
    }

    private void DoDamage(GameObject other)
    {
        // Passes itself only when disableOnHit is set, so the static method can clear this
        // instance's flag.
        InflictDamage.DoDamage(other, damage, myStats, hitSound, knockback, flinch, disableOnHit ? this : null);
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!enabled)
        {
            return;
        }
        if (CheckIgnore(other))
        {
            // Over-time damage is handled only by OnTriggerStay, so entry deals nothing in that
            // mode.
            if (!overTime)
            {
                DoDamage(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Per-collider time inside the trigger, created on first use. Entries are never removed, so a
    /// collider that leaves and returns resumes its partial count.
    /// </summary>
    private Dictionary<Collider, float> _timesSinceHit;
    private Dictionary<Collider, float> timesSinceHit
    {
        get
        {
            if (_timesSinceHit == null)
            {
                _timesSinceHit = new Dictionary<Collider, float>();
            }
            return _timesSinceHit;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!enabled)
        {
            return;
        }
        if (CheckIgnore(other))
        {
            if (overTime)
            {
                if (timesSinceHit.ContainsKey(other) == false)
                {
                    timesSinceHit.Add(other, 0);
                }
                timesSinceHit[other] += Time.deltaTime;

                if (timesSinceHit[other] >= interval)
                {
                    // Resetting to 0 drops any overshoot past interval, so hits come at least
                    // interval seconds apart.
                    timesSinceHit[other] = 0;
                    DoDamage(other.gameObject);
                }
            }
        }
    }

    static IEnumerator HitFeedback(CharacterStats characterHit, CharacterStats hitter, int damageDealt = 15, AudioClip hitSound = null, bool knockback = true, bool flinch = true, bool dueToCounter = false)
    {
        // In a counter, hitter is the countering character, and its counter visual plays.
        if (dueToCounter)
        {
            Abilities a = hitter.GetComponent<Abilities>();
            if (a != null && a.counterVisual != null)
            {
                a.counterVisual.Play();
            }
        }
        if (hitSound != null)
        {
            AudioSource source = characterHit.GetComponent<AudioSource>();
            if (source != null)
            {
                source.PlayOneShot(hitSound, 0.85f);
            }
            else
            {
                AudioSource.PlayClipAtPoint(hitSound, characterHit.transform.position, 0.85f);
            }
        }

        DamageSounds sound = characterHit.GetComponent<DamageSounds>();
        if (sound)
        {
            sound.PlayHitSoundIfPlayer();
        }

        if (characterHit.onHit != null)
        {
            characterHit.StartCoroutine(PlayParticlesForSeconds(characterHit.onHit, 0.1f, true));
        }

        if (knockback)
        {
            // Impulse grows with damage and points away from the hitter: 15 damage gives a force
            // of 0.5.
            Vector3 addForceVector = damageDealt / 30f * (characterHit.transform.position - hitter.transform.position).normalized;
            Rigidbody rb = characterHit.GetComponent<Rigidbody>();
            if (rb)
            {
                rb.AddForce(addForceVector, ForceMode.Impulse);
            }
        }

        if (flinch)
        {
            Animator a = characterHit.GetComponent<Animator>();
            // Flinch is skipped when the Animator has no Flinch state on layer 0 or is already in
            // PlayerDeath.
            if (a && a.HasState(0, Animator.StringToHash("Flinch")))
            {
                if (!a.GetCurrentAnimatorStateInfo(0).IsName("PlayerDeath"))
                {
                    a.Play("Flinch", 0);
                    // Play takes effect on a later frame, so the coroutine waits until Flinch is
                    // current before rooting, then keeps the character rooted until the state
                    // ends.
                    while (!a.GetCurrentAnimatorStateInfo(0).IsName("Flinch"))
                    {
                        yield return null;
                    }
                    Abilities abilities = characterHit.GetComponent<Abilities>();
                    if (abilities)
                    {
                        abilities.RootSelf();
                    }
                    while (a.GetCurrentAnimatorStateInfo(0).IsName("Flinch"))
                    {
                        yield return null;
                    }
                    if (abilities)
                    {
                        abilities.UnrootSelf();
                    }
                }
            }
        }
    }

    private static IEnumerator PlayParticlesForSeconds(ParticleSystem p, float seconds, bool withChildren = true)
    {
        p.Play(withChildren);
        yield return new WaitForSeconds(seconds);
        // StopEmitting lets particles already spawned finish instead of clearing them.
        p.Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
    }
}
