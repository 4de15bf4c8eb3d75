/*
 * When the spawned local player matches the assigned player, the light renders only the
 * LocalPlayer layer.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class SetCullingMaskIfLocal : MonoBehaviour {
	public GameObject player;
	
	void OnEnable(){
		OnPlayerSpawn.OnPlayerSpawnEvent += SetCullingMaskOnPlayerSpawn;
	}

	void OnDisable(){
		OnPlayerSpawn.OnPlayerSpawnEvent -= SetCullingMaskOnPlayerSpawn;
	}

	private void SetCullingMaskOnPlayerSpawn(GameObject localPlayer){
		if (player == localPlayer) {
			// A mask with only that layer's bit set.
			int layerMask = 1 << LayerMask.NameToLayer ("LocalPlayer");
	        GetComponent<Light> ().cullingMask = layerMask;
		}
	}
}
