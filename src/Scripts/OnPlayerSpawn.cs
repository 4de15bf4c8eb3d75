using UnityEngine;

public class OnPlayerSpawn : Photon.PunBehaviour {

	public delegate void OnPlayerSpawnDelegate(GameObject player);
	public static event OnPlayerSpawnDelegate OnPlayerSpawnEvent;

	// Use this for initialization, must happen after awake
	void Start () {
		if (photonView.isMine && OnPlayerSpawnEvent != null) {
			OnPlayerSpawnEvent (gameObject);
		}
	}
}
