using UnityEngine;

public class SetPlayerColor : Photon.PunBehaviour {

	public Renderer[] thingsToColor;
	public Color[] colors;
	void Start () {
		// the owner sends its own join id; other clients' replicas of this player don't
		if (photonView.isMine)
			photonView.RPC ("SetColorWithJoinID", PhotonTargets.All, new object[]{PhotonLauncher.joinID});
	}

	/// <summary>
	/// The RPC is called by this method name as a string, so a rename must update the call in
	/// Start.
	/// </summary>
	[PunRPC]
	void SetColorWithJoinID(int id){
		foreach (Renderer renderer in thingsToColor) {
			// Join ids past the end of colors get white.
			if (id < colors.Length) {
				renderer.material.color = colors [id];
			} else {
				renderer.material.color = Color.white;
			}
		}
	}
}
