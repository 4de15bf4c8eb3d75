/*
 * Moves the rigidbody from a world-space input and feeds the animator's blend parameters. Move
 * clamps and flattens the input and scales it by CharacterStats.mvSpeed and the NavMeshAgent
 * speed, or 5 when there is no agent. It then converts the input to local space for
 * UpdateAnimator.
 */
using UnityEngine;
using System;
using UnityEngine.AI;

[RequireComponent(typeof (CharacterStats))]
public class PlayerCharacter : MonoBehaviour
{
	private float moveSpeedMultiplier{
		get{return GetComponent<CharacterStats>().mvSpeed;}
	}

	private float animSpeedMultiplier{
		get{return GetComponent<CharacterStats>().animSpeed;}
	}

    const float k_Half = 0.5f;
    private float turnAmount;
    private float forwardAmount;
    private Rigidbody rigidbody;
    private Animator animator;
    private NavMeshAgent agent;
	public float damping = 0.15f;

    public readonly int hashHorizontal = Animator.StringToHash("Horizontal");
	public readonly int hashVertical = Animator.StringToHash("Vertical");

	private void Awake()
	{
		animator = GetComponent<Animator>();
		rigidbody = GetComponent<Rigidbody>();
		agent = GetComponent<NavMeshAgent>();
	}


	public void Move(Vector3 move)
    {

        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        if (move.magnitude > 1f) move.Normalize();
        // Removes vertical input so movement stays on the ground plane.
        move = Vector3.ProjectOnPlane(move, Vector3.up);
		float speed = (agent) ? agent.speed : 5;
		// Input (1,0,0) with mvSpeed 1, speed 5 and deltaTime 0.02 moves 0.1 units.
		Vector3 dPos = new Vector3(move.x, 0, move.z) * moveSpeedMultiplier * speed * Time.deltaTime;
		rigidbody.MovePosition(transform.position + dPos);
		// Local space makes Horizontal mean strafe and Vertical mean forward relative to facing.
		move = transform.InverseTransformDirection(move);
        UpdateAnimator(new Vector2(move.x, move.z));
    }

	private void UpdateAnimator(Vector2 move)
    {
		// Damping smooths the blend values toward the target over about damping seconds.
		animator.SetFloat(hashHorizontal, move.x, damping, Time.deltaTime);
		animator.SetFloat(hashVertical, move.y, damping, Time.deltaTime);


		// The stat-based animation speed applies only while moving, and idle plays at normal
		// speed.
		if (move.magnitude > 0)
        {
			animator.speed = animSpeedMultiplier;
        }
        else
        {
            animator.speed = 1;
        }
    }
}
