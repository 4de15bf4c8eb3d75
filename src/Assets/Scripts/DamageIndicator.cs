/*
 * Animates a damage popup that sways, rises and shrinks, then removes itself. Start snaps the root
 * RectTransform onto its parent's origin at scale 2. Each frame, Update then zigzags it sideways,
 * lifts it and shrinks it toward zero until 0.75 seconds have passed, and then destroys the root.
 * Calling isBigger before Start runs divides the sway speed, sway limit and rise height by five.
 * rootCanvas is given the same fixed world rotation every frame, so the popup keeps one viewing
 * angle whatever it hangs under.
 */
using UnityEngine;

public class DamageIndicator : MonoBehaviour
{
    private float startTime;
    private float lastTime;
    private float duration;
    private Vector2 startPositionBot;
    private float leftOffset;
    private float maxOffset;
    private float leftOffsetMultiplier;
    private bool left;
    private bool bigger;
    private float vectorMultiplier;
    private Vector2 startPositionTop;
    private Quaternion worldRotationOfDamage;
    public GameObject rootCanvas;
    public GameObject root;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
        lastTime = startTime;
        duration = 0.75f;
        // Without an assigned root the popup animates its own object, which then needs a
        // RectTransform.
        if (root == null)
        {
            root = this.gameObject;
        }
        startPositionBot = Vector2.zero;
        //left offset and right offset -> amount going across
        //top offset and bottom offset -> up and down
        //right, up = positive
        //left, down = negative
        startPositionTop = Vector2.zero;
        root.GetComponent<RectTransform>().offsetMin = startPositionBot;
        root.GetComponent<RectTransform>().offsetMax = startPositionTop;
        root.GetComponent<RectTransform>().localPosition = Vector3.zero;
        worldRotationOfDamage = Quaternion.Euler(30, 45, 0);
        root.transform.localScale = new Vector3(2, 2, 2);

        maxOffset = 20f;
        leftOffset = 0f;
        leftOffsetMultiplier = 100f;
        vectorMultiplier = 150;
        // Only takes effect if isBigger was called before Start; a later call changes nothing.
        if (bigger)
        {
            leftOffsetMultiplier = leftOffsetMultiplier / 5;
            vectorMultiplier = vectorMultiplier / 5;
            maxOffset = maxOffset / 5;
        }
        left = true;
    }

    public void isBigger()
    {
        bigger = true;
    }

    // Update is called once per frame
    void Update()
    {
        rootCanvas.transform.rotation = worldRotationOfDamage;
        if (Time.time - startTime < duration)
        {
            if (left)
            {
                leftOffset -= ((Time.time - lastTime) * leftOffsetMultiplier);
            }
            else
            {
                leftOffset += ((Time.time - lastTime) * leftOffsetMultiplier);
            }
            // At 100 units per second and a limit of 20, the first swing from 0 to -20 takes about
            // 0.2 s, and each later swing across to the other side takes about 0.4 s.
            if (Mathf.Abs(leftOffset) > maxOffset)
            {
                left = !left;
            }
            // Rise grows linearly with elapsed time: at 0.375 s with multiplier 150, 150 - (0.375
            // * 150 / 0.75) = 75.
            float vectorOffset = vectorMultiplier - (((duration - (Time.time - startTime)) * vectorMultiplier) / duration);
            // Scale falls linearly from 2 to 0; at 0.375 s it is 0.75 / 0.75 = 1.
            float scaleOffset = ((duration - (Time.time - startTime)) * 2) / duration;

            RectTransform rt = root.GetComponent<RectTransform>();
            rt.offsetMin = new Vector2(leftOffset, vectorOffset);
            rt.offsetMax = new Vector2(leftOffset, vectorOffset);
            root.transform.localScale = new Vector3(scaleOffset, scaleOffset, scaleOffset);

            // Saves this frame's time so the next sway step uses only that frame's delta.
            lastTime = Time.time;
        }
        else
        {
            Destroy(this.root);
        }
    }
}
