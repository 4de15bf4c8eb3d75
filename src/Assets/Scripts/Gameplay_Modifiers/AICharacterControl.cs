using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(PlayerCharacter))]

public class AICharacterControl : Photon.PunBehaviour
{
    public Transform target;
    public NavMeshAgent agent { get; private set; }
    public PlayerCharacter character { get; private set; }

    private Abilities abilities;
    private CharacterStats stats;

    private bool targetIsItem;

    private void Start()
    {
        agent = GetComponentInChildren<NavMeshAgent>();
        character = GetComponent<PlayerCharacter>();
        stats = GetComponent<CharacterStats>();
        abilities = GetComponent<Abilities>();

        agent.updateRotation = true;
        // With updatePosition off, the agent never moves the transform. That is why each frame
        // copies the transform back into agent.nextPosition before asking for a new path.
        agent.updatePosition = false;

        Killable killable = GetComponent<Killable>();
        if (killable != null)
        {
            killable.OnDeath += OnDeath;
        }
    }

    /// <summary>
    /// Disabling stops Update, so a dead bot neither moves nor attacks.
    /// </summary>
    private void OnDeath(GameObject deadThing)
    {
        this.enabled = false;
    }

    private void Update()
    {
        if (stats.isOutofBounds == true)
        {
            agent.nextPosition = transform.position;
            // Heads for a point offset by -18 on every axis. From (10,0,10) that is (-8,-18,-8).
            agent.SetDestination(this.transform.position - 18 * Vector3.one);
            // Agent speed scales with stat speed: mvSpeed 1 gives 4.5, and mvSpeed 1.5 gives 6.75.
            agent.speed = 4.5f * GetComponent<CharacterStats>().mvSpeed;
            character.Move(agent.desiredVelocity);
            return;
        }
        
        
        if (target != null)
        {
            agent.nextPosition = transform.position;
            agent.SetDestination(target.position);
            agent.speed = 4.5f * GetComponent<CharacterStats>().mvSpeed;

            

            // uses abilities if those are set
            if (abilities != null)
            {
                // nice trick to get Athena's minions to spawn perpendicular to one another:
                // Let her defense always fire when it's ready (almost always works)
                // dunno if we should do this for all bots in general but
                // getting defense off is probably a good thing
                if (photonView.isMine && abilities.god != Abilities.God.Poseidon && abilities.IsAbilityReady(2))
                {
                    object[] parameters = { this.transform.forward + this.transform.position };
                    abilities.photonView.RPC("Defense", PhotonTargets.All, parameters);
                }

                // Within 2 units, either pick the item up or attack.
                if ((target.position - transform.position).magnitude < 2f)
                {
                    if (targetIsItem)
                    {
                        Item item = target.GetComponent<Item>();
                        Inventory inventory = GetComponent<Inventory>();
                        inventory.AddItem(item);
                    }
                    else if (photonView.isMine && abilities.IsAbilityReady(0) && !targetIsItem)
                    {
                        abilities.photonView.RPC("Primary", PhotonTargets.All);
                    }
                }
            }

            

        }

        // Runs with or without a target, so with none the bot keeps walking to its last
        // destination.
        if (agent.remainingDistance > agent.stoppingDistance)
        {
            character.Move(agent.desiredVelocity);

        }
        else
        {
            character.Move(Vector3.zero);
        }
    }


    public void SetTarget(Transform target)
    {
        if (this.target != target)
        {
            this.target = target;

            // this is a bit delicate but
            // because setting a target means attacking it
            // the only time we care about if a target is an item
            // is when it's being set AND it was set (not null), but otherwise
            // we don't really care about the state
            // the nice effect of this is that if something tries to pick up an item
            // too frequently, it will bail on the attack on the item we call this method
            // again, or if the item is destroyed by others somehow
            targetIsItem = this.target != null && this.target.GetComponent<Item>() != null;
        }
    }
}
