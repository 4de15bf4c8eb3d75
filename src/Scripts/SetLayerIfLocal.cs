/*
 * While enabled, this moves the locally owned spawned object, along with every child renderer's
 * object, onto the "LocalPlayer" layer.
 */
using UnityEngine;

public class SetLayerIfLocal : MonoBehaviour {

	void OnEnable(){
		OnPlayerSpawn.OnPlayerSpawnEvent += SetLayerOnPlayerSpawn;
	}

	void OnDisable(){
		OnPlayerSpawn.OnPlayerSpawnEvent -= SetLayerOnPlayerSpawn;
	}

	void SetLayerOnPlayerSpawn (GameObject player) {
		if (player == gameObject)
			SetLayer(player, "LocalPlayer");
	}
	void SetLayer (GameObject o, string layerName) {
	    o.layer = LayerMask.NameToLayer(layerName);
		// The renderers come from this object's children, which is o, because the handler calls
		// this only for gameObject.
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
	        r.gameObject.layer = LayerMask.NameToLayer(layerName);
	    }
	}
}
