/*
 * Each frame moves the arrow to the player's x and z scaled into the parent rect: x 26.25 in a
 * 200-wide map gives local x 50.
 */
using UnityEngine;

public class MinimapArrow : MonoBehaviour
{
	public GameObject player;
	private Vector3 lastPosition;
	
	private void Awake()
	{
		player = CharacterStats.localPlayerInstance;
	}

	// Update is called once per frame
	private void Update()
	{
		Vector3 pos = player.transform.position;
		float mapx = pos.x /52.5f;
		float mapz = pos.z/52.5f;
		
		Vector2 s = ((RectTransform)transform.parent).rect.size;
		transform.localPosition = new Vector3(mapx * s.x/2, mapz * s.y/2, 0);
	}
}
