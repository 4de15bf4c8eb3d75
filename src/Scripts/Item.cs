/*
 * A pickup item that shows its dialog while the locally spawned player is within showDistance and,
 * when E is pressed, passes itself to that player's Inventory. The player reference comes from
 * OnPlayerSpawn's static event. ActivateItem applies the item's effect to a CharacterStats and
 * DeactivateItem reverses the lasting ones, while Spawn and Despawn are network RPCs that place
 * and show or hide the object.
 */
using UnityEngine;

public class Item : Photon.PunBehaviour , IPunObservable{

	public enum Name {AmbrosiaL,AmbrosiaM,AmbrosiaS,Belt,Fleece,Flute,Helmet, Sandals, Blood,Medusa,Other};
    public Name itemName;
	public GameObject dialog;
	public GameObject player;
	public float showDistance;

	/// <summary>
	/// The three Ambrosia sizes heal once in ActivateItem and have no case in DeactivateItem.
	/// </summary>
	public bool consumable{
		get{ 
            return itemName == Name.AmbrosiaL || itemName == Name.AmbrosiaM || itemName == Name.AmbrosiaS;
		}
	}
	/// <summary>
	/// These three are handed to the local player's ActiveItem component instead of changing stats
	/// directly.
	/// </summary>
	public bool activatable{
		get{ 
			return itemName == Name.Blood || itemName == Name.Medusa || itemName == Name.Sandals;
		}
	}
		
	/// <summary>
	/// Tracks the dialog state so SetActive is only called when the player crosses the distance
	/// boundary.
	/// </summary>
	private bool isDialogActive = false;
	public delegate void DoOnPickUp(GameObject item);
  	public event DoOnPickUp OnPickUp;


	void Awake(){
        // For items already in the scene, subscribing in Awake registers the handler before
        // OnPlayerSpawn raises the event from its Start.
        OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;  
	}

	void OnDestroy(){
		// The event is static, so without this it would keep calling Initialize on a destroyed
		// item.
		OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
	}

	void Initialize(GameObject player){
		this.player = player;
	}

	void Update(){
		// With showDistance 3, a player 2.5 units away shows the dialog and one 3.1 units away
		// hides it.
		if (player != null && (transform.position - player.transform.position).magnitude <= showDistance) {
			if (!isDialogActive) {
				dialog.SetActive (true);
				isDialogActive = true;
			}	
			if (Input.GetKeyDown(KeyCode.E)){
				// Compares against the literal 100 rather than maxHP, so a consumable is ignored
				// only while HP is exactly 100.
				if (consumable && player.GetComponent<CharacterStats>().HP == 100){
					return;
				}
	        	Inventory inventory = player.GetComponent<Inventory> ();
	        	// Players without an Inventory component cannot pick items up.
	        	if (inventory != null) {
	        	    inventory.AddItem (this);
	        	}
			}
		} else {
			if (isDialogActive) {
				dialog.SetActive (false);
				isDialogActive = false;
			}
		}
	}

    public void ActivateItem(CharacterStats stats){
		// Raised before the effect, on every activation, consumables included.
		if (OnPickUp != null) {
			OnPickUp (gameObject);
		}
		switch(itemName){
            case Name.AmbrosiaL:
                // Heals with a cap: at HP 80 and maxHP 100, 125 exceeds the cap so HP becomes 100;
                // at HP 40 it becomes 85.
                stats.HP = (stats.HP + 45) > stats.maxHP ? stats.maxHP : (stats.HP + 45);
		        break;
            case Name.AmbrosiaM:
                stats.HP = (stats.HP + 30) > stats.maxHP ? stats.maxHP : (stats.HP + 30);
                break;
            case Name.AmbrosiaS:
                stats.HP = (stats.HP + 15) > stats.maxHP ? stats.maxHP : (stats.HP + 15);
                break;
            case Name.Belt:
                stats.attackBonus += 25;
		        break;
            case Name.Fleece:
                // Multiplicative, so DeactivateItem divides by 1.5 to undo it: 2.0 becomes 3.0 and
                // returns to 2.0.
                stats.energyGainRate *= 1.5f;
		        break;
            case Name.Flute:
                stats.attackMonsterBonus += 50;
		        break;
            case Name.Helmet:
                stats.armor += 25;
                break;
            case Name.Sandals:
    	        // Goes to the local player's ActiveItem, not the object that owns the passed
    	        // stats, and does nothing when no local player exists.
    	        if (CharacterStats.localPlayerInstance != null) {
			        CharacterStats.localPlayerInstance.GetComponent<ActiveItem> ().AddActiveItem (Name.Sandals);
		        }
                break;
            case Name.Blood:
    	        if (CharacterStats.localPlayerInstance != null) {
			        CharacterStats.localPlayerInstance.GetComponent<ActiveItem> ().AddActiveItem (Name.Blood);
		        }
                break;
            case Name.Medusa:
    	        if (CharacterStats.localPlayerInstance != null) {
			        CharacterStats.localPlayerInstance.GetComponent<ActiveItem> ().AddActiveItem (Name.Medusa);
		        }
                break;
		}
    }

    public void DeactivateItem(CharacterStats stats){
		// Each case subtracts or divides by exactly what ActivateItem added or multiplied.
		switch(itemName){
            case Name.Belt:
                stats.attackBonus -= 25;
                break;
            case Name.Fleece:
                stats.energyGainRate /= 1.5f;
                break;
            case Name.Flute:
                stats.attackMonsterBonus -= 50;
                break;
            case Name.Helmet:
                stats.armor -= 25;
                break;
            case Name.Sandals:
            case Name.Blood:
            case Name.Medusa:
    	        // RemoveActiveItem takes no item argument and is called the same way for all three
    	        // items.
    	        if (CharacterStats.localPlayerInstance != null) {
			        CharacterStats.localPlayerInstance.GetComponent<ActiveItem> ().RemoveActiveItem ();
		        }
                break;
		}
    }

	[PunRPC]
	public void Spawn(Vector3 position) {
		// Offsets by one unit along world x and replaces y, so (4, 2, 7) becomes (5,
		// YPositionOnGround(), 7).
		Vector3 pos = position + Vector3.right;
		pos.y = YPositionOnGround ();
		transform.position = pos;
		// Activation comes after the move, so the item appears at its new spot rather than its old
		// one.
		gameObject.SetActive (true);
	}

	[PunRPC]
	public void Despawn(){
		gameObject.SetActive (false);
	}

	private float YPositionOnGround(){
		return 0;
	}

	 public void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {
    }

}
