/*
 * Each late frame, only on the locally owned Photon view, turns the Rigidbody so it faces where
 * the mouse ray meets the horizontal plane through the world origin.
 */
using UnityEngine;

public class FaceMouse : Photon.PunBehaviour
{
    private Vector2 mousePos;
    private Vector3 screenPos;

    void LateUpdate()
    {
        if (photonView.isMine)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Plane plane = new Plane(Vector3.up, Vector3.zero);
            float distance = 0.0f;
            // Skipped when the ray is parallel to or points away from the plane, keeping last
            // rotation.
            if (plane.Raycast(ray, out distance))
            {
                Vector3 target = ray.GetPoint(distance);
                Vector3 direction = target - transform.position;
                // Flattening keeps the turn a pure yaw, so the body never tilts toward ground.
                direction.y = 0;
                Quaternion rotation = Quaternion.LookRotation(direction);

                Rigidbody r = GetComponent<Rigidbody>();
                if (r != null)
                {
                    r.MoveRotation(rotation);
                }
            }
        }
    }
}
