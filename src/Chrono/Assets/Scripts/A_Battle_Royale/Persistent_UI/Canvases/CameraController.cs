/*
 * Keeps the camera at a fixed offset from the spawned player, with the offset rotated by the
 * camera's own rotation. It stays disabled until the spawn event supplies the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public GameObject player; 
    public Vector3 offset; 

    void Awake()
    {
        OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;
        enabled = false;
    }

    void OnDestroy()
    {
        OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
    }

    void Initialize(GameObject player)
    { 
        this.player = player;
        // Snaps into place at once, so the first enabled frame already frames the player.
        transform.position = this.player.transform.position + transform.rotation * offset;
        enabled = true;   
    }
  
    void Update()
    {
        if(player != null)
            transform.position = player.transform.position + transform.rotation * offset;
    }
}
