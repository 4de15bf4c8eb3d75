/*
 * Runs a one-time death sequence for an object with CharacterStats. Die is guarded by the dead
 * flag and starts a coroutine that zeroes HP, plays a random death sound, roots the object through
 * Abilities, waits a frame, and raises OnDeath. It then plays the PlayerDeath animation to its end
 * when an animator exists, ends the game if this is the local player, and finally destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterStats))]
public class Killable : MonoBehaviour {
	public delegate void DoThingsOnDeath (GameObject deadThing); 
	public event DoThingsOnDeath OnDeath;

    public AudioClip[] deathSounds;
	private Animator anim;
	private CharacterStats cs;
	private bool dead;

	void Start(){
        anim = GetComponent<Animator>();
        cs = GetComponent<CharacterStats>();
        dead = false;
    }
    public void Die () {
		// Repeated Die calls start only one coroutine.
		if (dead) {
			return;
		}
		dead = true;
		Debug.Log ("dead " + name);
        StartCoroutine(DeathCoroutine());
    }


    IEnumerator DeathCoroutine () {
		if (cs != null) {
			cs.HP = 0;
		}
        
        if (deathSounds.Length > 0) {
            // Picks an index in [0, Length), so with three clips it is 0, 1 or 2.
            int index = (deathSounds.Length)>1 ? (new System.Random()).Next(0, deathSounds.Length) : 0;
            AudioSource source = GetComponent<AudioSource>();
            if (source != null){
                source.PlayOneShot(deathSounds[index], 1);
            } else {
                // PlayClipAtPoint plays from a temporary object, so the sound outlives the Destroy
                // below.
                AudioSource.PlayClipAtPoint(deathSounds[index], this.transform.position);
            }
        }

        Abilities ability = GetComponent<Abilities>();
        if (ability)
        {
            ability.RootSelf();
        }


		// OnDeath is raised one frame after HP is zeroed.
		yield return null;

		if (OnDeath != null) {
			OnDeath (this.gameObject);
		}

        if (anim != null && anim.runtimeAnimatorController != null)
        {
            anim.Play("PlayerDeath", 0); //have to play state from layer manually because layer weight is not being applied to Play
            yield return CompleteDeathAnimation();
        }

        if (gameObject.tag == "Player" && gameObject == CharacterStats.localPlayerInstance) {
	        GameController.Instance.EndGame (false);
        }

		Destroy(gameObject);
    }

    IEnumerator CompleteDeathAnimation()
    {
        // Keeps waiting until the layer has entered PlayerDeath and finished one full play.
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerDeath") || anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
    }

    void DecrementPlayerCount() {
	}

	void OnDestroy(){
		if (gameObject.tag == "Player") {
			DecrementPlayerCount ();
		}
	}
}
