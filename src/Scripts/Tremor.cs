using UnityEngine;
using System.Collections.Generic;

public class Tremor : MonoBehaviour {
    //ignore list
    public List<Collider> explicitIgnoreList;
	private List<CharacterStats> affectedStats = null;

	private bool CheckIgnore(Collider other){
		foreach(Collider c in explicitIgnoreList){
			if(other.Equals(c)){
				// Returns false for ignored colliders; true means the slow applies.
				return false;
			}
		}
		return true;
	}

	private List<CharacterStats> AffectedStats{
		get{
			if(affectedStats == null){
				affectedStats = new List<CharacterStats>();
			}
			return affectedStats;
		}
	}

	//if hit something with stats, slow him
	void OnTriggerEnter(Collider other){
		// find character stats
		CharacterStats target = other.GetComponent<CharacterStats>();
		if (target!= null && CheckIgnore (other)){
			// for now let us just say 52% decrease in speed
			target.mvSpeed *= 0.48f;
			// One entry per slow, so a target entered twice is listed twice and restored twice.
			AffectedStats.Add (target);
		}
	}

	void OnTriggerExit(Collider other){
		// find character stats
		CharacterStats target = other.GetComponent<CharacterStats>();
		// only what is still slowed: OnDisable may have restored it already
		if (target!= null && CheckIgnore (other) && AffectedStats.Contains (target)){
			// restore the speed taken away on enter
			target.mvSpeed /= 0.48f;
			AffectedStats.Remove(target);
		}
	}

	void OnDisable(){
		// restore the speed of everything still affected
		foreach (CharacterStats target in AffectedStats) {
			if (target != null){
				// Dividing by 0.48 undoes the multiply done on enter.
				target.mvSpeed /= 0.48f;
			}
		}
		// Cleared so a later exit does not restore speed a second time.
		AffectedStats.Clear ();
	}
}
