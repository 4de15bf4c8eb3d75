/*
 * Holds a networked character's combat stats and keeps them in sync over Photon. Each HP
 * assignment sends an RPC to the other clients, and receivers keep the lower of the received and
 * current value, so damage is not undone by a stale update. HP below 1 calls Killable.Die on
 * either side. The owner streams the other stats through OnPhotonSerializeView, and the others
 * read them back in the same order. Start fills defaults for zero-valued limits and subscribes to
 * the Killable's death event to credit lastToHit with a kill.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterStats : Photon.PunBehaviour, IPunObservable
{
    public static GameObject localPlayerInstance;

    private Killable killable;

    private bool isKillable;

    private int hp;
    public int HP
    {
        get
        {
            return hp;
        }
        set
        {
            
            hp = value;
            // Every assignment sends the new value, including the one made in Start.
            photonView.RPC("HPChange", PhotonTargets.Others, new object[] { hp });

            if (killable != null && hp < 1)
                killable.Die();
        }
    }

    public int energy;
    public int maxHP;
    public int maxEnergy;
    public float mvSpeed;
    public float animSpeed;

    public int armor;

    public float energyGainRate;

    public static int localKills; // for the HUD to look at
    private int _kills;
    public int kills {
        get
        {
            return _kills;
        }
        set
        {
            _kills = value;
            // Kills received over the stream also pass through here, but only the local player's
            // object updates the HUD counter.
            if (gameObject == localPlayerInstance)
            {
                localKills = _kills;
            }
        }
    }

    public int attackBonus;
    public int attackMonsterBonus;

    [HideInInspector]
    public bool isCounter;

    public bool isOutofBounds;

    public ParticleSystem onHit;

    private void Start()
    {
        if (maxHP == 0)
            maxHP = 100;

        // HP is assigned before killable is fetched, so the setter's death check is skipped here,
        // though the RPC is still sent.
        HP = maxHP;

        if (maxEnergy == 0)
            maxEnergy = 100;

        if (mvSpeed == 0)
            mvSpeed = 1f;

        if (animSpeed == 0)
            animSpeed = 1f;

        isCounter = false;

        isOutofBounds = false;

        kills = 0;

        armor = 0;

        attackBonus = 0;
        attackMonsterBonus = 0;
        energyGainRate = 1.0f;
        // Start requires a Killable on the same object, because the event subscription
        // dereferences it.
        killable = GetComponent<Killable>();
        killable.OnDeath += OnDeath;
    }



    public CharacterStats lastToHit;

    private void OnDeath(GameObject deadThing)
    {
        // Only deaths of objects tagged "Player" count as kills, credited to whoever last hit
        // them.
        if (deadThing.tag == "Player" && lastToHit != null)
        {
            lastToHit.kills++;
        }
    }

    [PunRPC]
    private void HPChange(int newHP)
    {
        // keep the lower of the received and the current HP
        hp = Mathf.Min(newHP, hp);

        if (killable != null && hp < 1)
            killable.Die();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            if (photonView.isMine)
            {
                // HP is not in the stream and is synced only by the HPChange RPC.
                stream.SendNext(armor);
                stream.SendNext(energy);
                stream.SendNext(isCounter);
                stream.SendNext(isOutofBounds);
                stream.SendNext(maxEnergy);
                stream.SendNext(maxHP);
                stream.SendNext(mvSpeed);
                stream.SendNext(animSpeed);
                stream.SendNext(energyGainRate);
                stream.SendNext(kills);
                stream.SendNext(attackBonus);
                stream.SendNext(attackMonsterBonus);
            }
        }
        else
        {
            if (!photonView.isMine)
            {
                // Values are read by position, so this order and these casts must match the
                // SendNext sequence exactly.
                armor = (int)stream.ReceiveNext();
                energy = (int)stream.ReceiveNext();
                isCounter = (bool)stream.ReceiveNext();
                isOutofBounds = (bool)stream.ReceiveNext();
                maxEnergy = (int)stream.ReceiveNext();
                maxHP = (int)stream.ReceiveNext();
                mvSpeed = (float)stream.ReceiveNext();
                animSpeed = (float)stream.ReceiveNext();
                energyGainRate = (float)stream.ReceiveNext();
                kills = (int)stream.ReceiveNext();
                attackBonus = (int)stream.ReceiveNext();
                attackMonsterBonus = (int)stream.ReceiveNext();
            }
        }
    }
}
