using UnityEngine;
using System.Collections;

/// <summary>
/// One active item slot per character. The cooldown ticks on every client, but only the local
/// player reads input. Activation is sent as an RPC to all, so each client runs the effect itself.
/// </summary>
public class ActiveItem : Photon.PunBehaviour, IPunObservable
{
    public ActiveItemName activeItemName;

    // Hydra's Blood
    public GameObject activeItemCollider;
    public GameObject activeItemIndicator;

    // Medusa
    public GameObject medusaHeadCollider;
    public GameObject medusaHeadIndicator;

    private bool activeItemIndicatorBool;

    // item accessible
    public bool hasActiveItem;

    // cooldown time
    public float activeCooldown;

    // time in second until item ready
    public float timeUntilReady;

    // Sandals
    private float moveSpeedMultiplier;
    private bool isSpeeding;

    public enum ActiveItemName { Blood, Medusa, Sandals, Other };

    private void Awake()
    {
        // no item in the player inventory
        hasActiveItem = false;
        // no indicator bool (for all items with indicators
        activeItemIndicatorBool = false;

        // movement speed multiplier from Sandals
        moveSpeedMultiplier = 1.5f;
        // no Sandals speeding
        isSpeeding = false;
    }

    // decrease amount of time until the item is ready
    // if the item is ready (time is zero), then do nothing
    private void Cooldown()
    {
        if (timeUntilReady > 0f)
        {
            timeUntilReady -= Time.deltaTime;
        }

        // Clamped to exactly 0, because IsItemReady tests for equality with 0.
        if (timeUntilReady < 0f)
        {
            // cap the cooldown at 0
            timeUntilReady = 0;
        }
    }

    // same as Ability cooldown sets
    private void SetCooldown()
    {
        switch (activeItemName)
        {
            case ActiveItemName.Blood:
                activeCooldown = 20f;
                break;
            case ActiveItemName.Medusa:
                activeCooldown = 30f;
                break;
            case ActiveItemName.Sandals:
                activeCooldown = 10f;
                break;
            case ActiveItemName.Other:
                activeCooldown = 0f;
                break;
        }
    }

    // stuff for picking up items
    public void AddActiveItem(Item.Name itemName)
    {
        hasActiveItem = true;
        // Item names not listed here still set hasActiveItem, and they keep the previous
        // activeItemName and activeCooldown.
        switch (itemName)
        {
            case Item.Name.Blood:
                activeItemName = ActiveItemName.Blood;
                // Only activeCooldown changes here. timeUntilReady is left as it was, so a new
                // item is ready as soon as the old timer has run out.
                SetCooldown();
                break;
            case Item.Name.Medusa:
                activeItemName = ActiveItemName.Medusa;
                SetCooldown();
                break;
            case Item.Name.Sandals:
                activeItemName = ActiveItemName.Sandals;
                SetCooldown();
                break;
        }
    }

    // clear out all item information
    public void RemoveActiveItem()
    {
        hasActiveItem = false;
        activeItemName = ActiveItemName.Other;

        // make sure all item results are closed and indicators disappear
        activeItemCollider.SetActive(false);
        activeItemIndicator.SetActive(false);
        activeItemIndicatorBool = false;

        // don't need to clear isSpeeding because it doesn't
        // depend on item pickup
    }

    // find the world position of the mouse cursor
    // on a horizontal plane at y=0 in the scene
    private void RPCWithCursorWorldPos(string rpc)
    {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);
        float distance = 0f;
        // Raycast is false when the ray is parallel to the plane or the plane lies behind the
        // camera. In that case no RPC is sent.
        if (hPlane.Raycast(camRay, out distance))
        {
            Vector3 worldPos = camRay.GetPoint(distance);

            object[] parameters = { worldPos };
            photonView.RPC(rpc, PhotonTargets.All, parameters);
        }
    }

    private void Update()
    {
        // perform cooldown regardless of local player
        Cooldown();
    
        // refuse to do any player-controlled input if not the local player
        if (gameObject != CharacterStats.localPlayerInstance)
        {
            return;
        }

        // show the item's indicator (if applicable)
        // would have used photonView.RPC with target "All"
        // but "ItemIndicator" has no network effect so it's just a local state toggle
        if (Input.GetKeyDown("f"))
        {
            ItemIndicator();
        }

        // activate the item on key release, all active items activated this way
        if (Input.GetKeyUp("f"))
        {
            RPCWithCursorWorldPos("ActivateItem");
        }
    }

    // return whether item is ready or not
    public bool IsItemReady()
    {
        if (!hasActiveItem)
        {
            return false;
        }
        return timeUntilReady == 0;
    }

    // return whether an item is ready, if ready, then apply cooldown
    private bool ActivateIfItemReady()
    {
        bool ready = IsItemReady();
        if (ready)
        {
            // Each client starts its own cooldown when it receives the RPC.
            timeUntilReady = activeCooldown;
        }
        return ready;
    }

    // same as with AbilityInvoker, double checks whether ready
    [PunRPC]
    public void ActivateItem(System.Object parameters)
    {
        // Every receiver checks its own timer. A client whose timer has not yet reached 0 skips
        // the effect.
        if (ActivateIfItemReady())
        {
            switch (activeItemName)
            {
                case ActiveItemName.Blood:
                    activeItemIndicatorBool = false;
                    // The sender always passes a single Vector3, so the cast holds for Blood and
                    // Medusa. Sandals ignores it.
                    Vector3 bloodWorldPos = (Vector3)parameters;
                    StartCoroutine(HydraBlood(bloodWorldPos));
                    break;
                case ActiveItemName.Medusa:
                    activeItemIndicatorBool = false;
                    Vector3 medusaWorldPos = (Vector3)parameters;
                    StartCoroutine(MedusaHead(medusaWorldPos));
                    break;
                case ActiveItemName.Sandals:
                    StartCoroutine(SandalsSpeedUp());
                    break;
            }
        }
    }

    // same as with AbilityInvoker
    public void ItemIndicator()
    {
        if (IsItemReady())
        {
            switch (activeItemName)
            {
                case ActiveItemName.Blood:
                    activeItemIndicatorBool = true;
                    StartCoroutine(HydraBloodIndicator());
                    break;
                case ActiveItemName.Medusa:
                    activeItemIndicatorBool = true;
                    StartCoroutine(MedusaHeadIndicator());
                    break;
                case ActiveItemName.Sandals:
                    // sandals doesn't have an indicator
                    break;
            }
        }
    }

    /// <summary>
    /// Nothing is streamed; the item state changes only through RPCs.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    // Display a circle at click location that expands to its full size
    // Lasts for 2.5 seconds before disappearing
    private IEnumerator HydraBlood(Vector3 worldPos)
    {
        float expandDuration = 0.75f;
        float duration = 2.5f;

        activeItemCollider.SetActive(true);
        Transform oldParent = activeItemCollider.transform.parent;
        // Reparented to the character's parent, so the area stays at worldPos instead of following
        // the character. The old parent is restored at the end.
        activeItemCollider.transform.parent = transform.parent;

        // change preset transform
        activeItemCollider.transform.position = worldPos;
        
        // expand to full radius
        Vector3 endScale = activeItemCollider.transform.localScale;
        activeItemCollider.transform.localScale = Vector3.zero;

        float startTime = Time.time;
        float lerpWeight = 0f;
        while (lerpWeight < 1f)
        {
            // On the last frame the weight can pass 1. Lerp clamps it, and the scale is then set
            // exactly. The whole effect lasts 0.75 s to expand plus 2.5 s at full size, 3.25 s in
            // all.
            lerpWeight = (Time.time - startTime) / expandDuration;
            activeItemCollider.transform.localScale = Vector3.Lerp(Vector3.zero, endScale, lerpWeight);
            yield return null;
        }
        activeItemCollider.transform.localScale = endScale;

        startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            yield return null;
        }

        // reset collider state
        activeItemCollider.transform.parent = oldParent;
        activeItemCollider.SetActive(false);
    }

    // follows cursor position
    private IEnumerator HydraBloodIndicator()
    {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);
        float distance = 0f;

        if (hPlane.Raycast(camRay, out distance))
        {
            Vector3 worldPos = camRay.GetPoint(distance);

            activeItemIndicator.SetActive(true);
            // Runs until activeItemIndicatorBool is cleared by ActivateItem or RemoveActiveItem.
            while (activeItemIndicatorBool)
            {
                camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (hPlane.Raycast(camRay, out distance))
                {
                    worldPos = camRay.GetPoint(distance);
                    activeItemIndicator.transform.position = worldPos;
                }
                yield return null;
            }
            activeItemIndicator.SetActive(false);
        }
    }

    // Display the gaze at the player, turned toward the click location
    // Lasts for 2.5 seconds before disappearing
    private IEnumerator MedusaHead(Vector3 worldPos)
    {
        float duration = 2.5f;

        medusaHeadCollider.SetActive(true);
        Transform oldParent = medusaHeadCollider.transform.parent;
        medusaHeadCollider.transform.parent = transform.parent;

        // change preset transform
        Vector3 forward = worldPos - transform.position;
        // Flattened so the head only turns about the vertical axis.
        forward.y = 0;
        medusaHeadCollider.transform.position = transform.position;
        medusaHeadCollider.transform.rotation = Quaternion.LookRotation(forward);

        float startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            yield return null;
        }

        // reset collider state
        medusaHeadCollider.transform.parent = oldParent;
        medusaHeadCollider.SetActive(false);
    }

    private IEnumerator MedusaHeadIndicator()
    {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane hPlane = new Plane(Vector3.up, Vector3.zero);
        float distance = 0f;

        if (hPlane.Raycast(camRay, out distance))
        {
            Vector3 worldPos = camRay.GetPoint(distance);

            medusaHeadIndicator.SetActive(true);
            while (activeItemIndicatorBool)
            {
                camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (hPlane.Raycast(camRay, out distance))
                {
                    worldPos = camRay.GetPoint(distance);
                }

                // rotate medusaHeadIndicator to mouse cursor on horizontal plane
                Vector3 forward = worldPos - transform.position;
                forward.y = 0;
                forward.Normalize();
                medusaHeadIndicator.transform.rotation = Quaternion.LookRotation(forward);

                yield return null;
            }
            medusaHeadIndicator.SetActive(false);
        }
    }

    // Hermes' Sandal gives the player speed boost for 3 seconds.
    private IEnumerator SandalsSpeedUp()
    {
        float duration = 3.0f;

        float startTime = Time.time;

        CharacterStats stats = GetComponent<CharacterStats>();
        // The same factor multiplies and then divides, so mvSpeed returns to its value: 2.0
        // becomes 3.0 and then 2.0. The 10 s cooldown is longer than the 3 s boost.
        stats.mvSpeed *= moveSpeedMultiplier;

        while (Time.time - startTime < duration)
        {
            yield return null;
        }

        stats.mvSpeed /= moveSpeedMultiplier;
    }
}
