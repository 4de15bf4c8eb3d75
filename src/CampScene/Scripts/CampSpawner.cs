using UnityEngine;

public class CampSpawner : MonoBehaviour {

	void FillInventory(Inventory inventory){
		
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
