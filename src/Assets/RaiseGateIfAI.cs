using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaiseGateIfAI : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        StartCoroutine(CheckForAIAndRemoveGate());
    }

    // wait until the game started, then remove the gate if there is an AI
    private IEnumerator CheckForAIAndRemoveGate()
    {
        // Polled once per frame. The AI is only looked for after gameStarted is set.
        while (!GameController.Instance.gameStarted)
            yield return null;

        // Unity names spawned copies "<prefab>(Clone)", so a renamed instance would not be found.
        GameObject ai = GameObject.Find("AICharacter(Clone)");

        if(ai != null)
        {
            gameObject.SetActive(false);
        }

    }
}
