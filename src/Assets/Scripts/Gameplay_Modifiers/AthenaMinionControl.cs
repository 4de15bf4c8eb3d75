/*
 * Drives a spawned minion that holds a flank position around a target, measured from its master.
 * Initialize sets the flank, master and target, places the minion on its flank point, and starts a
 * coroutine that makes the minion's weapon ignore the master's collider. Each frame, on the owning
 * client only, Update steers the NavMeshAgent toward the recomputed flank point, faces the target,
 * and fires the primary ability by RPC when close. The character is then moved by the agent's
 * desired velocity, and HP is drained on a fixed interval. Death disables the component.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(PlayerCharacter))]
public class AthenaMinionControl : Photon.PunBehaviour
{
    public enum Flank { Left, Right, Rear };

    private Abilities _abilities;
    public Transform target, master;
    public Flank flank;

    public NavMeshAgent agent { get; private set; }
    public PlayerCharacter character { get; private set; }

    private CharacterStats stats;

    /// <summary>
    /// Fetched on first use rather than in Start, so it already works when Initialize runs before
    /// Start.
    /// </summary>
    private Abilities abilities
    {
        get
        {
            if (_abilities == null)
            {
                _abilities = GetComponent<Abilities>();
            }
            return _abilities;
        }
    }

    [Tooltip("static damage per death interval")]
    public int deathRate = 1;
    [Tooltip("how often damage is applied in seconds")]
    public float deathInterval = 1f;
    private float lastLifeDrainTime;

    private void Start()
    {
        agent = GetComponentInChildren<NavMeshAgent>();
        character = GetComponent<PlayerCharacter>();
        stats = GetComponent<CharacterStats>();
        lastLifeDrainTime = Time.time;

        // The agent only plans the path: Update writes the real position back into it each frame
        // and sets the rotation itself.
        agent.updateRotation = false;
        agent.updatePosition = false;


        Killable killable = GetComponent<Killable>();
        if (killable != null)
        {
            killable.OnDeath += OnDeath;
        }
    }

    private void OnDeath(GameObject deadThing)
    {
        this.enabled = false;
    }

    /// <summary>
    /// Called before anything on the AI minion components as the beginning of its lifetime.
    /// </summary>
    public void Initialize(Transform target, Transform master, Flank flank)
    {
        this.flank = flank;
        this.master = master;
        StartCoroutine(WeaponIgnoresMaster());

        this.target = target;
        this.transform.position = GetDestination();
        this.transform.rotation = Quaternion.LookRotation(target.position - this.transform.position);
    }

    /// <summary>
    /// Waits one frame at a time until a weapon is assigned, then adds the master's collider to the
    /// weapon's ignore list so the minion cannot damage its master.
    /// </summary>
    private System.Collections.IEnumerator WeaponIgnoresMaster()
    {
        while (abilities.weapon == null)
        {
            yield return null;
        }

        abilities.weapon.GetComponent<InflictDamage>().explicitIgnoreList.Add(master.GetComponent<Collider>());
    }

    /// <summary>
    /// Example with target at origin and master at (2,0,0): Rear gives (-2,0,0), on the far side
    /// from the master. Left rotates (2,0,0) by -90 degrees about Y to give (0,0,2), and Right
    /// gives (0,0,-2), each as far from the target as the master is.
    /// </summary>
    private Vector3 GetDestination()
    {
        switch (flank)
        {
            case Flank.Rear:
                {
                    Vector3 offset = target.position - master.position;
                    return target.position + offset;
                }
            case Flank.Left:
                {
                    Vector3 offset = master.position - target.position;
                    offset = Quaternion.Euler(0, -90, 0) * offset;
                    return target.position + offset;
                }
            case Flank.Right:
                {
                    Vector3 offset = master.position - target.position;
                    offset = Quaternion.Euler(0, 90, 0) * offset;
                    return target.position + offset;
                }
            default:
                return Vector3.zero;
        }
    }

    private void Update()
    {
        // I basically don't trust PunRPC, so I'm going to go with this solution
        if (!photonView.isMine)
        {
            // Non-owning clients skip everything below, so movement, attacks and life drain run
            // only on the owner.
            return;
        }

        if (target != null)
        {
            agent.nextPosition = transform.position;
            agent.SetDestination(GetDestination());
            // Scales the base speed of 5 by the character's movement stat, which is read again
            // each frame.
            agent.speed = 5f * GetComponent<CharacterStats>().mvSpeed;
            this.transform.rotation = Quaternion.LookRotation(target.position - this.transform.position);


            // uses abilities if those are set
            if (abilities != null && photonView.isMine)
            {
                if (abilities.IsAbilityReady(0))
                {
                    if ((target.position - transform.position).magnitude < 2f)
                    {
                        // Fires only when the primary ability is ready and the target is within 2
                        // units.
                        abilities.photonView.RPC("Primary", PhotonTargets.All);
                    }
                }
            }
        }

        if (agent.remainingDistance > agent.stoppingDistance)
        {
            character.Move(agent.desiredVelocity);

        }
        else
        {
            character.Move(Vector3.zero);
        }

        // the minion's life drains over time
        if (stats != null)
        {
            // With deathInterval 1 and deathRate 1, HP drops by 1 about once a second. The timer
            // resets to the current time, so a long frame still costs only one tick.
            if (Time.time - lastLifeDrainTime > deathInterval)
            {
                lastLifeDrainTime = Time.time;
                stats.HP -= deathRate;
            }
        }
    }
}
