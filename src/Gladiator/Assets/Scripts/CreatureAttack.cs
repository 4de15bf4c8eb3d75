/*
 * Runs a creature's attack from a trigger collider. The first player to enter starts a coroutine
 * that picks a target and, in Aim style, turns the emitter toward it. Attacks repeat at most once
 * a second, timed by lastTime. Without particle-based damage, OnTriggerStay hits directly through
 * DoDamage. With it, Update only fires bursts, and ParticleBasedDamage components under the parent
 * get a reference back to this component. Bursts run one at a time through particlesRoutine, and
 * death blocks new attacks through the dead flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreatureAttack : MonoBehaviour
{
    public GameObject particleSys;
    private ParticleSystem particle;
    /// <summary>
    /// Amount passed to InflictDamage on each DoDamage call.
    /// </summary>
    public int damagePerSecond;
    public bool useParticleBasedDamage;
    /// <summary>
    /// Time of the last attack or trigger entry; a new attack needs more than one second since
    /// then.
    /// </summary>
    private float lastTime;
    private Animator animator;
    private CharacterStats stats;
    private bool dead;
    private List<Collider> playersInArea; //Should always have 1 object but using list for nulls
    private Transform target;
    /// <summary>
    /// Started when the first player enters and stopped when the last one leaves.
    /// </summary>
    private Coroutine targetingRoutine;
    public enum ParticleStyle { Aim, Throw, Static };
    public ParticleStyle particleStyle;
    /// <summary>
    /// The emitter's world position at Start; Throw style puts the emitter back here before and
    /// after each throw.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// Non-null while a burst plays; waiting bursts poll it until it clears.
    /// </summary>
    private Coroutine particlesRoutine;

    // Use this for initialization
    void Start()
    {
        playersInArea = new List<Collider>();
        dead = false;
        lastTime = Time.time;
        animator = GetComponentInParent<Animator>();
        stats = GetComponentInParent<CharacterStats>();
        particle = particleSys.GetComponent<ParticleSystem>();
        startPosition = particle.transform.position;
        Killable k = GetComponentInParent<Killable>();
        if (k != null)
        {
            k.OnDeath += OnDeath;
        }
        if (useParticleBasedDamage)
        {
            // Searching from the parent also links emitters that are siblings of this object.
            ParticleBasedDamage[] pbs = transform.parent.GetComponentsInChildren<ParticleBasedDamage>();
            foreach(ParticleBasedDamage pb in pbs)
            {
                pb.creatureAttack = this;
            }
        }
    }

    void OnDeath(GameObject deadThing)
    {
        dead = true;
    }

    void AttackAnimation()
    {
        if (!dead && animator != null)
        {
            animator.Play("Attack");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag=="Player")
        {
            target = other.transform;
            // Only the first entry restarts the coroutine; later entries just switch the target.
            if (playersInArea.Count == 0)
            {
                if (targetingRoutine != null)
                    StopCoroutine(targetingRoutine);
                targetingRoutine = StartCoroutine(TargetingRoutine());
            }
            playersInArea.Add(other);
            AttackAnimation();
            // Resetting lastTime holds off the next repeated attack for a second after the entry
            // animation.
            lastTime = Time.time;
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Direct mode: any collider with CharacterStats that stays inside is hit. lastTime is
        // shared, so two players in the area split one hit per second between them.
        if (!useParticleBasedDamage && !dead && other.GetComponent<CharacterStats>() != null && Time.time - lastTime > 1f)
        {
            lastTime = Time.time;
            PlayParticles();
            AttackAnimation();
            DoDamage(other);
        }
    }

    private void CullNullsFromPlayerList()
    {
        for (int i = 0; i < playersInArea.Count; i++)
        {
            if (playersInArea[i] == null)
            {
                // Stepping i back rechecks the element that shifted into this slot.
                playersInArea.RemoveAt(i);
                i--;
            }
        }
    }

    void Update()
    {
        if (useParticleBasedDamage)
        {
            CullNullsFromPlayerList();
            // Particle mode fires a burst each second while anyone is inside; the damage comes
            // from the particles, not from here.
            if (!dead && playersInArea.Count > 0 && Time.time - lastTime > 1f)
            {
                lastTime = Time.time;
                PlayParticles();
                AttackAnimation();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (playersInArea.Contains(other))
        {
            playersInArea.Remove(other);
            if (playersInArea.Count == 0)
            {
                // Stopped only when the area empties; target is still cleared, so the coroutine
                // takes the first remaining non-null collider on its next frame.
                StopCoroutine(targetingRoutine);
            }
            target = null;
        }
    }

    IEnumerator TargetingRoutine()
    {
        while(true)
        {
            if (target == null)
            {
                foreach (Collider c in playersInArea)
                {
                    if (c != null)
                    {
                        target = c.transform;
                        break;
                    }
                }
            }
            else if (particleStyle == ParticleStyle.Aim)
            {
                Vector3 aim = target.position - transform.position;
                // Flattened so the emitter turns only about the vertical axis; Slerp at 3 ×
                // deltaTime eases it toward the player instead of snapping.
                aim.y = 0;
                aim.Normalize();
                particleSys.transform.rotation = Quaternion.Slerp(particleSys.transform.rotation, Quaternion.LookRotation(aim), 3 * Time.deltaTime);
            }
            yield return null;
        }
    }

    void PlayParticles()
    {
        // Each call waits separately. StartCoroutine runs the burst up to its first yield before
        // returning, so particlesRoutine is set before the next waiter checks it, and bursts play
        // one after another.
        StartCoroutine(WaitPlayParticles());
    }

    IEnumerator WaitPlayParticles()
    {
        while (particlesRoutine != null)
        {
            //Smartly delay so that the attack looks organic
            yield return null;
        }
        if (particleStyle == ParticleStyle.Throw)
        {
            // Throw bursts last 2 s; Aim and Static bursts last 1 s.
            particlesRoutine = StartCoroutine(PlayParticlesForSeconds(2f));
        }
        else
        {
            particlesRoutine = StartCoroutine(PlayParticlesForSeconds(1f));
        }
    }

    IEnumerator PlayParticlesForSeconds(float seconds)
    {
        if (particleStyle == ParticleStyle.Throw)
        {
            //Reset particle position
            particle.transform.position = startPosition;
            //Check for target and do math
            Vector3 aim = target != null ? target.position - startPosition : transform.right;
            if (aim.magnitude < 0.05f) //If it's nearly zero, default to forward
            {
                aim = transform.right;
            }

            //Change speed based on if aim is vertical
            Rigidbody rb = particle.GetComponent<Rigidbody>();
            // Scaled by mass: 60 × aim plus an upward 24 × |gravity|. With gravity (0,-9.81,0),
            // aim (2,0,0) and mass 1, the force is (120, 235.44, 0).
            rb.AddForce(60 * aim * rb.mass - 24 * rb.mass * Physics.gravity);
            particle.time = 0;
        }
        particle.Play();
        if (particleStyle == ParticleStyle.Throw)
        {
            //Play the irregular particle for some seconds too
            ParticleSystem[] children = particle.transform.parent.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem c in children)
            {
                if (c.GetComponent<ParticleBasedDamage>())
                {
                    // Damaging children that end before the burst are stopped when they end:
                    // startDelay 0.5 plus duration 1 gives 1.5 < 2, so a stop is set at 1.5 s.
                    // Longer ones are not stopped here.
                    float pseconds = c.main.startDelay.constant + c.main.duration;
                    if (pseconds < seconds)
                    {
                        StartCoroutine(WaitSecondsThenStopParticle(c, pseconds));
                    }
                }
            }
        }
        yield return new WaitForSeconds(seconds);
        // Removes live particles at once, and also stops this system's children.
        particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        if (particleStyle == ParticleStyle.Throw)
        {
            particle.transform.position = startPosition;
        }
        // Clearing this lets the next waiting burst start.
        particlesRoutine = null;
    }

    IEnumerator WaitSecondsThenStopParticle(ParticleSystem p, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        p.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    /// <summary>
    /// Used directly by OnTriggerStay, and reachable by the linked ParticleBasedDamage components;
    /// this creature's CharacterStats is passed along.
    /// </summary>
    public void DoDamage(Collider other)
    {
        //Exact same thing as a weapon
        InflictDamage.DoDamage(other.gameObject, damagePerSecond, stats, null, false, true, null);
    }
}
