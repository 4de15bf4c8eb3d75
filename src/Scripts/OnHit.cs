/*
 * A trigger listener that records the latest collider passing its filters in hit and hitter, where
 * each filter can be switched off. Nothing here clears hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnHit : MonoBehaviour {
    public bool enabled = true;
	public List<Collider> explicitIgnoreList;
    public bool checkForInflictDamage = true;
	public bool checkForStats;
    [HideInInspector]
	public bool hit;
    [HideInInspector]
	public Collider hitter;
	/// <summary>
	/// Returns true when other is not in explicitIgnoreList, meaning it should be processed.
	/// </summary>
	private bool CheckIgnore(Collider other){
		foreach(Collider c in explicitIgnoreList){
			if(other.Equals(c)){
				return false;
			}
		}
		return true;
	}
	void OnTriggerEnter(Collider other){
        if (!enabled){
            return;
        }
		if(CheckIgnore(other)){
            if (!checkForInflictDamage || other.GetComponent<InflictDamage>() != null){
                if (!checkForStats || other.GetComponent<CharacterStats>() != null){
                    hit = true;
                    hitter = other;
                }
            }
		}
	}
}
