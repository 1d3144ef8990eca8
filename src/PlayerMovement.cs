/*
 * First-person movement on a CharacterController, driven from outside through PlayerMove,
 * PlayerJump, Crouch and the Roll coroutine. PlayerMove builds a horizontal step from input, speed
 * and frame time unless a roll is under way, then adds gravity from ApplyGravity and moves once.
 * Roll instead sets a fast step for 0.3 s. If it starts on a beat, it also clears the health
 * script's isPlayer flag for that time. FixedUpdate plays footsteps on true beats and eases the
 * look root between standing and crouching heights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	AudioSource footstepSound;
	[HideInInspector]
	public float volumeMin;
	[HideInInspector]
	public float volumeMax;
	float walkVolumeMin = 0.2f;
	float walkVolumeMax = 0.6f;
	float accumulatedDistance;
	[HideInInspector]
	public float stepDistance;
	public float speed = 5.0f;
	public float crouchSpeed = 2.0f;
	float crouchStepDistance = 0.5f;
	float walkStepDistance = 0.4f;

	public float moveSpeed = 5f;
	float gravity = 12f;
	public float jumpForce = 2f;

	[HideInInspector]
	public Transform lookRoot;

	float standHeight = 1.6f;
	float crouchHeight = 0.75f;
	CharacterController characterController;
	Vector3 moveDirection;
	float verticalVelocity;

	PlayerStats playerstats;
	PlayerControls controls;

	bool isCrouching;

	float crouchVolume = 0.1f;

	[SerializeField]
	HealthScript health;

	[HideInInspector]
	public bool dodging;

	void Awake()
	{
		// The first child is taken as the camera root that crouching and rolling move up and down.
		lookRoot = transform.GetChild(0);
		controls = new PlayerControls();
		characterController = GetComponent<CharacterController>();
		footstepSound = GetComponent<AudioSource>();
		volumeMax = 1f;
		volumeMin = 0.5f;

		volumeMin = walkVolumeMin;
		volumeMax = walkVolumeMax;
		stepDistance = walkStepDistance;
	}

	private void FixedUpdate()
	{
		CheckToPlay_FootstepSound();
		// Moves the look root 0.2 per physics step toward crouch or stand height, stopping there.
		if (isCrouching)
		{
			if (lookRoot.localPosition.y >= crouchHeight)
			{
				lookRoot.localPosition = new Vector3(0f, Mathf.Max(lookRoot.localPosition.y - 0.2f, crouchHeight), 0.0f);
			}
		}
		else
		{
			if (lookRoot.localPosition.y <= standHeight)
			{
				lookRoot.localPosition = new Vector3(0f, Mathf.Min(lookRoot.localPosition.y + 0.2f, standHeight), 0.0f);
			}
		}
	}
	public IEnumerator Roll(Vector2 direction)
	{
		// Rolling needs the ground and some input; otherwise the coroutine ends at once and
		// nothing changes.
		if (characterController.isGrounded)
		{
			if (direction.x != 0.0f || direction.y != 0.0f)
			{
				if (MusicManager.getBeat())
				{
					// While isPlayer is false, HealthScript skips its player-only steps: the bar
					// update, the regeneration reset and regeneration itself. Damage is still
					// subtracted.
					health.isPlayer = false;
					
				}
				float time = 0.0f;
				Vector2 joyMove = direction;
				dodging = true;
				
				// One pass per frame because of the yield, adding frame time until 0.3 s have
				// passed.
				while (time < 0.3f)
				{
					//look animation
					if (time < 0.1f)
					{
						// For the first 0.1 s the view drops 0.1 per frame while it is at least
						// twice crouch height (1.5).
						if (lookRoot.localPosition.y >= crouchHeight * 2)
						{
							lookRoot.localPosition = new Vector3(0f, lookRoot.localPosition.y - 0.1f, 0.0f);
						}
					}
					else if (time > 0.2f && !isCrouching)
					{
						// After 0.2 s the view climbs back by 0.2 per frame to stand height,
						// unless the player is crouching.
						if (lookRoot.localPosition.y <= standHeight)
						{
							lookRoot.localPosition = new Vector3(0f, Mathf.Min(lookRoot.localPosition.y + 0.2f, standHeight), 0.0f);
						}
					}
					time += Time.deltaTime;
					moveDirection = new Vector3(joyMove.x, 0, joyMove.y);
					moveDirection = transform.TransformDirection(moveDirection);
					// Three times the current speed; e.g. walking at 5 moves 15 units per second.
					// PlayerMove uses this step as is while dodging.
					moveDirection *= speed * 3.0f * Time.deltaTime;
					yield return null;
				}
				dodging = false;
				// Restored unconditionally, even if the roll began off the beat and never cleared
				// it.
				health.isPlayer = true;
			}
		}
	}
	public void PlayerMove(Vector2 moveInput)
	{
		// While dodging, Roll owns the horizontal direction; this call only replaces its y with
		// gravity and makes the move.
		if (!dodging)
		{
			moveDirection = new Vector3(moveInput.x, 0, moveInput.y);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed * Time.deltaTime;
		}
		ApplyGravity();
		characterController.Move(moveDirection);
	}

	void ApplyGravity()
	{
		// Standing on the ground stops the fall, so a step off a ledge starts it afresh.
		if (characterController.isGrounded && verticalVelocity < 0)
		{
			verticalVelocity = 0;
		}
		// Velocity falls by 12 per second, and multiplying by frame time again gives this frame's
		// vertical distance. E.g. at 0.02 s frames, after 1 s the velocity is -12 and the step is
		// -0.24.
		verticalVelocity -= gravity * Time.deltaTime;
		moveDirection.y = verticalVelocity * Time.deltaTime;
	}

	public void PlayerJump()
	{
		if (characterController.isGrounded)
		{
			// A positive velocity survives ApplyGravity's grounded reset, which only clears a
			// negative one, so the jump takes effect on the next PlayerMove.
			verticalVelocity = jumpForce;
		}
	}
	void CheckToPlay_FootstepSound()
	{
		if (!characterController.isGrounded)
		{
			return;
		}
		// While the controller moves on the ground, a footstep plays on each true beat, whatever
		// distance has been covered.
		if (characterController.velocity.sqrMagnitude > 0)
		{
			if (MusicManager.getTrueBeat())
			{
				// The float Random.Range includes both ends; crouching sets both to 0.1, which
				// fixes the volume.
				footstepSound.volume = Random.Range(volumeMin, volumeMax);
				footstepSound.Play();
				accumulatedDistance = 0.0f;
			}
		}
		else
		{
			accumulatedDistance = 0.0f;
		}
	}
	public void Crouch()
	{
		if (isCrouching)
		{
			// Standing up restores moveSpeed rather than the initial value of speed.
			speed = moveSpeed;
			stepDistance = walkStepDistance;
			volumeMin = walkVolumeMin;
			volumeMax = walkVolumeMax;
			isCrouching = false;
		}
		else
		{
			speed = crouchSpeed;
			stepDistance = crouchStepDistance;
			volumeMin = crouchVolume;
			volumeMax = crouchVolume;
			isCrouching = true;
		}
	}


}
