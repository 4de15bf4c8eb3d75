/*
 * At Start, hands this object to the local player's HealthBar as its splatterCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodSplatter : MonoBehaviour { 
	
	void Start()
    {
        HealthBar healthbar = CharacterStats.localPlayerInstance.GetComponent<HealthBar>();
        healthbar.splatterCanvas = this.gameObject; 
    }
	
	void Update()
    {
	}
}
