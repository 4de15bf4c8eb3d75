/*
 * Lays out copies of a prefab around this transform in a line, circle or filled disc, with
 * positions computed only on the master client. Each position is instantiated locally as a child
 * and broadcast as a Photon event carrying this spawner's view ID. Other clients' Spawners,
 * registered in OnEnable, receive it in OnEvent and instantiate only when the ID matches their
 * own. Positions are built from transform.right and transform.forward, so the pattern turns with
 * the object.
 */
using UnityEngine;

/// <summary>
/// Spawns objects in a pattern
/// </summary>
[RequireComponent(typeof(PhotonView))]
[DisallowMultipleComponent]
public class Spawner : Photon.PunBehaviour
{
    public GameObject prefabToSpawn;
    [Tooltip("Centered on transform; line is aligned on X axis")]
    public SpawnPattern spawnPattern;
    [Tooltip("Diameter of circle/fill; length of line")]
    public float span;
    [Tooltip("Number of game objects to instantiate")]
    public int count = 1;
    [Tooltip("Randomize rotation of each object about Y axis")]
    public bool randomYRot = true;

    private void Start()
    {
        if (prefabToSpawn != null)
            Spawn();
    }

    public enum SpawnPattern { Line, Circle, Fill };

    // one event code for every spawner, below Photon's reserved codes; the view id in the content tells them apart
    private const byte SpawnEventCode = 1;

    /// <summary>
    /// Spawn a prefab at this transform
    /// </summary>
    public void Spawn()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        Vector3 c = transform.position;
        System.Random rng = new System.Random();
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        switch (spawnPattern)
        {
            case SpawnPattern.Circle:
                {
                    float r = span / 2.0f;
                    // The loop stops half a step before a full turn so float rounding cannot add
                    // an extra point: count 4 gives angles 0, π/2, π and 3π/2.
                    float angleStep = 2.0f * Mathf.PI / count;
                    for (float angle = 0.0f; angle < 2.0f * Mathf.PI - angleStep / 2; angle += angleStep)
                    {
                        position = r * (Mathf.Sin(angle) * transform.forward + Mathf.Cos(angle) * transform.right);
                        rotation = randomYRot ? Quaternion.Euler(0.0f, NextDegrees(rng.NextDouble()), 0.0f) : Quaternion.identity;
                        NetworkedInstantiate(position + c, rotation);
                    }
                    break;
                }
            case SpawnPattern.Line:
                {
                    // For odd counts the centre takes one object and the field count itself drops
                    // by one so the rest pair off; count 5 with span 10 gives step 2.5 and offsets
                    // 0, ±2.5 and ±5.
                    if (count % 2 == 1)
                    {
                        NetworkedInstantiate(c, rotation); // always spawn player at this transform
                        count--;
                    }
                    float step = span / count;
                    for (int i=count/2, j=1; j <= i; ++j)
                    {
                        position = j * step * transform.right;
                        rotation = randomYRot ? Quaternion.Euler(0.0f, NextDegrees(rng.NextDouble()), 0.0f) : Quaternion.identity;
                        NetworkedInstantiate(position + c, rotation);
                        position = -j * step * transform.right;
                        rotation = randomYRot ? Quaternion.Euler(0.0f, NextDegrees(rng.NextDouble()), 0.0f) : Quaternion.identity;
                        NetworkedInstantiate(position + c, rotation);
                    }
                    break;
                }
            case SpawnPattern.Fill:
                {
                    // Sunflower arrangement from StackOverflow

                    int c_thr = 1;
                    int b = Mathf.RoundToInt(c_thr * Mathf.Sqrt(count));
                    float phi = (Mathf.Sqrt(5) + 1) / 2;

                    for (int k = 1; k <= count; k++)
                    {
                        // The last b points sit on the rim (r = 1) and the rest grow with the
                        // square root of k. With count 9, b is 3, points 7 to 9 lie on the rim,
                        // and k = 1 gets √0.5/√7 ≈ 0.27 before scaling by span/2.
                        float r = k > count - b ? 1.0f : Mathf.Sqrt(k - 0.5f) / Mathf.Sqrt(count - (b + 1) / 2.0f);
                        r *= span/2.0f;
                        // Dividing by phi squared advances each point by the golden angle, which
                        // spreads points out without lining them up in spokes.
                        float theta = 2* Mathf.PI * k / (phi*phi);
                        
                        position = r * (Mathf.Cos(theta) * transform.right + Mathf.Sin(theta) * transform.forward);
                        rotation = randomYRot ? Quaternion.Euler(0.0f, NextDegrees(rng.NextDouble()), 0.0f) : Quaternion.identity;
                        NetworkedInstantiate(position + c, rotation);
                    }
                    break;
                }
        }
    }

    // Converts a random value in [0, 1) to [-180, 180)
    private float NextDegrees(double random)
    {
        return (float)random * 360.0f - 180.0f;
    }

    /// <summary>
    /// Spawn a prefab at specified position and rotation
    /// </summary>
    /// <param name="position">Position to spawn at</param>
    /// <param name="rotation">Rotation to spawn with</param>
    private void NetworkedInstantiate(Vector3 position, Quaternion rotation)
    {
        // The view ID lets receiving clients pick the matching spawner; the master instantiates
        // its own copy directly after raising the event.
        object[] content = new object[] { position, rotation, photonView.viewID };
        PhotonNetwork.RaiseEvent(SpawnEventCode, content, true, null);
        Instantiate(prefabToSpawn, position, rotation, transform);
    }

    // Callback function for when event is raised
    private void OnEvent(byte eventcode, object content, int senderid)
    {
        // The && short-circuits, so the content is cast only for this event code.
        if (eventcode == SpawnEventCode && (int)((object[])content)[2] == photonView.viewID)
        {
            object[] datas = (object[])content;
            Vector3 position = (Vector3)datas[0];
            Quaternion rotation = (Quaternion)datas[1];

            Instantiate(prefabToSpawn, position, rotation, transform);
        }
    }

    // Register OnEvent callback to fire when event is detected
    private void OnEnable()
    {
        // Only enabled spawners are subscribed, so a disabled one ignores spawn events.
        PhotonNetwork.OnEventCall += this.OnEvent;
    }

    private void OnDisable()
    {
        PhotonNetwork.OnEventCall -= this.OnEvent;
    }
}
