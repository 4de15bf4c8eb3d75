/*
 * While the attached CharacterStats reports being out of bounds, takes 10 HP at once and then 10
 * more each second after that. Coming back in bounds resets the state, so the next exit deals
 * damage immediately again.
 */
using UnityEngine;

public class DamageOverTime : MonoBehaviour
{

    private CharacterStats myStats;
    private float lastTime;
    private bool isDOT;
    private int damage;

    // Use this for initialization
    void Start()
    {
        isDOT = false;
        damage = 10;
        myStats = GetComponent<CharacterStats>();
    }

    // Update is called once per frame
    void Update()
    {
        if (myStats.isOutofBounds)
        {
            if (!isDOT)
            {
                isDOT = true;
                // Clearing lastToHit leaves this damage credited to no character.
                myStats.lastToHit = null;
                myStats.HP -= damage;
                lastTime = Time.time;
            }
            // Measured from the last tick, so at most one tick lands per frame.
            if (Time.time - lastTime >= 1f)
            {
                myStats.lastToHit = null;
                myStats.HP -= damage;
                lastTime = Time.time;
            }
        }
        else
        {
            isDOT = false;
        }
    }
}
