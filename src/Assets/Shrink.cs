/*
 * Shrinks this object's scale, the fire-edge particle ring's radius and particle cap, and the
 * minimap image over a given number of seconds, stepping once per frame. ShrinkItem starts the
 * coroutine with the current time as its start, and the coroutine holds
 * GameController.Instance.shrinking true for its whole run. When count is above 4 everything
 * collapses to zero; otherwise each value halves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shrink : MonoBehaviour
{
    public ParticleSystem fireEdge;
    public Image miniMap;

    public void ShrinkItem(int count, int time)
    {
        StartCoroutine(ShrinkThings(Time.time, time, count));
    }

    private IEnumerator ShrinkThings(float startTime, int time, int count)
    {
        GameController.Instance.shrinking = true;
        // Counts above 4 (from 5 on) shrink everything to nothing.
        if (count > 4)
        {
            Vector3 oldColliderScale = transform.localScale;
            Vector3 newColliderScale = new Vector3(0.00f, 0.00f, 0.00f);
            float oldParticleScale = fireEdge.shape.radius;
            float newParticleScale = 0.00f;
            int oldMaxParticles = fireEdge.main.maxParticles;
            int newMaxParticles = 0;
            Vector3 oldMiniMapScale = miniMap.transform.localScale;
            Vector3 newMiniMapScale = new Vector3(0.00f, 0.00f, 0.00f);
            float currentTime = 0;
            // The loop runs until elapsed time passes time, so the last frame's fraction is at
            // least 1 and Lerp lands exactly on the target.
            do
            {
                currentTime = Time.time - startTime;
                transform.localScale = Vector3.Lerp(oldColliderScale, newColliderScale, currentTime / time);
                var temp = fireEdge.shape;
                // Min clamps the fraction at 1 so the radius ends at 0. For example, radius 10 and
                // time 4 gives 7.5 after 1 second.
                temp.radius = oldParticleScale * (1 - Mathf.Min(currentTime / time, 1));
                var temp3 = fireEdge.main;
                temp3.maxParticles = (int)Mathf.Ceil(oldMaxParticles * (1 - Mathf.Min(currentTime / time, 1)));
                miniMap.transform.localScale = Vector3.Lerp(oldMiniMapScale, newMiniMapScale, currentTime / time);


                yield return null;
            } while (currentTime <= time);
        }
        else
        {
            Vector3 oldColliderScale = transform.localScale;
            // Only x and z halve, so the height stays the same.
            Vector3 newColliderScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y, transform.localScale.z * 0.5f);
            float oldParticleScale = fireEdge.shape.radius;
            float newParticleScale = 0.5f * oldParticleScale;
            int oldMaxParticles = fireEdge.main.maxParticles;
            int newMaxParticles = Mathf.CeilToInt(0.5f * oldMaxParticles);
            Vector3 oldMiniMapScale = miniMap.transform.localScale;
            Vector3 newMiniMapScale = 0.5f * miniMap.transform.localScale;
            float currentTime = 0;
            do
            {
                currentTime = Time.time - startTime;
                transform.localScale = Vector3.Lerp(oldColliderScale, newColliderScale, currentTime / time);
                var temp = fireEdge.shape;
                // The radius eases from twice the new radius (the old one) down to the new one.
                // For example, old 10 and new 5 gives 7.5 halfway.
                temp.radius = newParticleScale + (newParticleScale * (1 - Mathf.Min(currentTime / time, 1)));
                var temp3 = fireEdge.main;
                temp3.maxParticles = newMaxParticles + Mathf.CeilToInt(newMaxParticles * (1 - Mathf.Min(currentTime / time, 1)));
                miniMap.transform.localScale = Vector3.Lerp(oldMiniMapScale, newMiniMapScale, currentTime / time);


                yield return null;
            } while (currentTime <= time);
        }
        // Cleared only after whichever branch ran has finished.
        GameController.Instance.shrinking = false;
    }

}
