/*
 * Damages Player-tagged colliders in this object's trigger through creatureAttack, which other
 * code must set. Two parallel lists pair each player with the seconds since its last hit. In
 * particle mode each index is also that player's particle trigger collider slot. Simple mode
 * damages on entry, and particle mode damages from OnParticleTrigger at most about once per second
 * per player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleBasedDamage : MonoBehaviour {
    [HideInInspector]
	public CreatureAttack creatureAttack;

	private Collider damageArea;
	private ParticleSystem particleSystem;
	private List<Collider> playersToDamage;
	private List<float> timeSinceLastHits;
	public bool simpleAoEMode;

	// Use this for initialization
	void Start () {
		damageArea = GetComponent<Collider> ();
		particleSystem = GetComponent<ParticleSystem> ();
		playersToDamage = new List<Collider> ();
		timeSinceLastHits = new List<float> ();
	}
	
	// Update is called once per frame
	void Update () {
		// updates timer for last attack to members of playersToDamage
		for (int i = 0; i < timeSinceLastHits.Count; i++) {
			timeSinceLastHits [i] += Time.deltaTime;
		}
	}

	 void OnTriggerEnter(Collider other){
        if (other.tag == "Player"){
        	if (simpleAoEMode){
				int locationOfOther = playersToDamage.IndexOf(other);
	        	if (locationOfOther < 0){
	        		locationOfOther = playersToDamage.Count;
					playersToDamage.Add (other);
					// A new entry starts at 1, so the first contact hits at once. Exiting removes
					// the entry, so each re-entry hits again.
					timeSinceLastHits.Add (1f);
	        	}
	        	if (timeSinceLastHits [locationOfOther] >= 1f) {
					creatureAttack.DoDamage (other);
				}
			} else {
				if (!playersToDamage.Contains(other)){
					particleSystem.trigger.SetCollider (playersToDamage.Count, other);
					playersToDamage.Add (other);
					// Starting at 0 delays the first particle hit until more than a second has
					// passed.
					timeSinceLastHits.Add (0f);
				}
			}
        }
	}

	void OnTriggerExit(Collider other){
		int i = playersToDamage.IndexOf (other);
		if (i >= 0) {
			particleSystem.trigger.SetCollider (i, null);
			playersToDamage.RemoveAt (i);
			timeSinceLastHits.RemoveAt (i);
			ShiftSlots (i);
		}
	}

	// the players after a removed one move down a trigger slot, as they do in the list
	void ShiftSlots(int i){
		// With players in slots 0 to 2 and slot 1 removed, the list index 1 goes into slot 1 and
		// null into the stale slot 2. The loop does nothing in simple mode.
		for (; !simpleAoEMode && i <= playersToDamage.Count; i++) {
			particleSystem.trigger.SetCollider (i, i < playersToDamage.Count ? playersToDamage [i] : null);
		}
	}

	void OnParticleTrigger(){
		for(int i = 0; i < timeSinceLastHits.Count; i++){
			if (timeSinceLastHits [i] > 1f) {
				timeSinceLastHits [i] = 0f;
				if (playersToDamage [i] != null) {
					creatureAttack.DoDamage (playersToDamage [i]);
				} else {
					// A destroyed collider compares equal to null. Its entry is removed, and i--
					// rechecks the element that shifted into i.
					playersToDamage.RemoveAt (i);
					timeSinceLastHits.RemoveAt (i);
					ShiftSlots (i);
					i--;
				}
			}
		}
    }
}
