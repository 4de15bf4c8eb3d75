/*
 * Drives the ultimate-energy UI for the local player. Awake disables the component until
 * OnPlayerSpawn supplies the player. Initialize stores its stats, unsubscribes and enables Update.
 * Below full energy, Update shows the ring filled by the energy ratio; at full energy it hides the
 * ring and starts the particles once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltBar : MonoBehaviour {
	public GameObject ultCanvas;
    public Image ringImage;
    public GameObject ultParticle;
    public ParticleSystem ultRingParticle;
    public ParticleSystem ultParticleParticle;
    public CharacterStats playerStats;
    private bool playing;
    private bool subscribedToSpawn;

    // Use this for initialization
    void Awake () {
        OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;
        subscribedToSpawn = true;
        playing = false;
        // Kept disabled so Update never runs before playerStats is set.
        enabled = false;
    }

    void OnDestroy(){
        // The flag prevents unsubscribing twice when Initialize has already done it.
        if (subscribedToSpawn) {
    		OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
            subscribedToSpawn = false;
        }
    }

    void Initialize(GameObject player){
        playerStats = player.GetComponent<CharacterStats>();
        if (subscribedToSpawn) {
    		OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
            subscribedToSpawn = false;
        }
        enabled = true;
    }

	// Update is called once per frame
	void Update () {
        // The float casts keep the ratio fractional, so 30/120 gives 0.25 and a quarter-filled
        // ring.
        float ultBarFill = (float)playerStats.energy/(float)playerStats.maxEnergy;
        if (ultBarFill < 1) {
        	if (!ultCanvas.activeSelf){
				ultCanvas.SetActive (true);
        	}
            if (playing) {
                playing = false;
                ultParticle.SetActive(false);
            }
            ringImage.GetComponent<Image>().fillAmount = ultBarFill;
        }
        else {
            // The playing flag makes the switch to particles happen once per time full energy is
            // reached, and it resets when energy drops.
            if (!playing) {
                playing = true;
                ultParticle.SetActive(true);
                ultCanvas.SetActive(false);
                ultRingParticle.Play();
                ultParticleParticle.Play();
            }
        }
	}

}
