/*
 * Drives the player's jelly body from arrow keys or the mouse. Step is not a Unity message, so its
 * owner must call it each frame. Each call applies sideways forces or a jump, ends climbing once
 * tile contact lapses, caps each reference point's speed at 5 and animates the eye toward the
 * hammer. The jelly collision callbacks record the last tile contact time, which gates both
 * jumping and climbing. They also turn gravity negative to climb when the blob pushes into a tile
 * at about its own height, and end the game when the falling hammer hits. The on-screen
 * instructions are removed by the first move or jump.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using DarkTonic.MasterAudio;

public class Blob : MonoBehaviour {

	public const float SIZE = 1f;
	public const float SIZE_DIV_2 = 0.5f;
	private const float MOVE_FORCE = 20f;
	private static Vector2 MOVE_LEFT_FORCE_VECTOR = new Vector2(-MOVE_FORCE, 0);
	private static Vector2 MOVE_RIGHT_FORCE_VECTOR = new Vector2(MOVE_FORCE, 0);
	private const float JUMP_FORCE = 250f;
	private static Vector2 JUMP_FORCE_VECTOR = new Vector2(0, JUMP_FORCE);
	/// <summary>
	/// Jumps are allowed only within 0.15 s of the last tile contact, so the blob must be on a tile
	/// or have just left one.
	/// </summary>
	private const float TIME_SINCE_LAST_COLLISION_TO_JUMP = 0.15f;
	private const float TIME_SINCE_LAST_HORIZONTAL_COLLISION_TO_STOP_CLIMBING = 0.05f;
	private const float DOUBLE_CLICK_MIN_TIME = 0.2f;
	private const float GRAVITY_SCALE = 2f;
	/// <summary>
	/// Negative gravity pulls every reference point upward while climbing.
	/// </summary>
	private const float CLIMB_GRAVITY_SCALE = -1f;

	private const float EYE_RADIUS = 0.05f;
	private const float EYE_ANIMATION_FACTOR = 3f;
	private const float BLINK_RANDOM_FACTOR = 0.01f;
	private static Vector3 EYE_IDLE_TARGET_SCALE = new Vector3(0.6f, 0.6f, 1f);
	private static Vector3 EYE_BLINKING_TARGET_SCALE = new Vector3(0.6f, 0f, 1f);
	private const float EYE_AFRAID_RANDOM_SCALE_OFFSET = 0.05f;
	private static Vector3 EYE_AFRAID_TARGET_SCALE = new Vector3(0.7f, 0.7f, 1f);
	
	private static Vector3 PUPIL_SCALE = new Vector3(0.75f, 0.75f, 1f);
	private const float PUPIL_AFRAID_SCALE_MULTIPLIER = 1.5f;
	
	private Transform eye;
	private Transform pupil;
	
	enum EYE_STATE { IDLE, BLINKING, AFRAID }
	
	private Hammer hammer;
	
	/// <summary>
	/// Each jelly reference point carries its own Rigidbody2D; the loops in this class set force,
	/// speed and gravity on all of them.
	/// </summary>
	private UnityJellySprite jelly;
	private float lastClickTime;
	private float lastCollisionTime;
	private bool climbing;

	private Vector3 tempEyeScale;
	private Vector3 eyeTargetScale;
	private Vector3 tempPupilLocalPosition;
	private EYE_STATE eyeState;
	
	private bool destroyedInstructions;
	
	// Hookups
	void Start() {
		eye = transform.FindChild("eye");
		pupil = transform.FindChild("pupil");
		// Start needs GameScene.instance and its hammer to exist already, and the blob must have
		// children named eye and pupil.
		hammer = GameScene.instance.hammerGO.transform.GetComponent<Hammer>();
		
		tempEyeScale = eye.localScale;
		eyeTargetScale = tempEyeScale;
		tempPupilLocalPosition = pupil.transform.localPosition;
		
		jelly = GetComponent<UnityJellySprite>();
	}
	
	private void InitializeRigidBodies() {
		for (int i = jelly.ReferencePoints.Count, j = 0; j < i; j++) {
			JellySprite.ReferencePoint referencePoint = jelly.ReferencePoints[j];
			referencePoint.Body2D.drag = 1f;
		}
	}
	
	public void Step() {
		// Keyboard
		if (Input.GetKey(KeyCode.LeftArrow)) {
			MoveLeft();
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			MoveRight();
		}
		// The up arrow jumps only when the blob is not climbing and has touched a tile recently.
		if (!climbing && Input.GetKeyDown(KeyCode.UpArrow) && Time.time - lastCollisionTime < TIME_SINCE_LAST_COLLISION_TO_JUMP) {
			Jump();
		}

		if (Input.GetMouseButtonDown(0)) { // First the user has to press the mouse button then will she tell us if it was a double click or not
			// A press within 0.2 s of the previous press counts as a double click. Because
			// lastClickTime updates on every press, three quick presses jump on both the second
			// and the third if tile contact is recent.
			if (!climbing && Time.time - lastClickTime < DOUBLE_CLICK_MIN_TIME && Time.time - lastCollisionTime < TIME_SINCE_LAST_COLLISION_TO_JUMP) {
				Jump();
			}
			
			lastClickTime = Time.time;
		}
		else if (Input.GetMouseButton(0)) {
			// Holding the button moves the blob toward whichever side of world x = 0 the pointer
			// is on. The press frame itself does not move, because of the else.
			Vector3 inWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (inWorld.x < 0)
				MoveLeft();
			else
				MoveRight();
		}
		
		// Stop the climb if we are falling
		if (Time.time - lastCollisionTime > TIME_SINCE_LAST_HORIZONTAL_COLLISION_TO_STOP_CLIMBING) {
			// This runs on every frame after 0.05 s without tile contact and resets gravity to 2
			// even when the blob is not climbing. ProcessCollision turns climbing back on while
			// the push continues.
			climbing = false;
			ChangeGravityScale(GRAVITY_SCALE);
		}

		// Limit speed (Running at normal speed or climbing)
		for (int i = jelly.ReferencePoints.Count, j = 0; j < i; j++) {
			JellySprite.ReferencePoint referencePoint = jelly.ReferencePoints[j];
			Vector2 vel = referencePoint.Body2D.velocity;
			// Speeds above 5 are scaled back to 5 in the same direction; for example, (6,8) with
			// length 10 becomes (3,4).
			if (vel.magnitude > 5f) {
				vel.Normalize();
				vel *= 5f;
				referencePoint.Body2D.velocity = vel;
			}
		}
		
		// Eye follows the hammer
		UpdateEye();
	}
	
	private void UpdateEye() {
		// The pupil sits on a circle of radius 0.05 at the angle toward the hammer; a hammer
		// straight above puts it at (0, 0.05).
		float x = hammer.transform.position.x - transform.position.x;
		float y = hammer.transform.position.y - transform.position.y;
		float angle = Mathf.Atan2(y, x);
		tempPupilLocalPosition.x = Mathf.Cos(angle) * EYE_RADIUS;
		tempPupilLocalPosition.y = Mathf.Sin(angle) * EYE_RADIUS;
		pupil.transform.localPosition = tempPupilLocalPosition;
		
		// A blink runs to its end before fear is checked again. Otherwise the state is AFRAID
		// while the hammer is within 1 unit horizontally, and each frame has a 1% chance to start
		// a blink.
		if (eyeState != EYE_STATE.BLINKING) {
			// Check if you get afraid
			if (Mathf.Abs(x) < 1f) {
				eyeState = EYE_STATE.AFRAID;
			}
			else {
				eyeState = EYE_STATE.IDLE;
			}
			
			// Check for blinking
			if (UnityEngine.Random.value < BLINK_RANDOM_FACTOR) {
				eyeState = EYE_STATE.BLINKING;
			}
		}
		
		// Scale for state
		switch (eyeState) {
			case EYE_STATE.IDLE:
				eyeTargetScale = EYE_IDLE_TARGET_SCALE;
				break;
			case EYE_STATE.BLINKING:
				eyeTargetScale = EYE_BLINKING_TARGET_SCALE;
				break;
			case EYE_STATE.AFRAID:
				float randomOffset = UnityEngine.Random.value * EYE_AFRAID_RANDOM_SCALE_OFFSET;
				eyeTargetScale = new Vector3(
					EYE_AFRAID_TARGET_SCALE.x + randomOffset,
					EYE_AFRAID_TARGET_SCALE.y + randomOffset,
					EYE_AFRAID_TARGET_SCALE.z
				);
				break;
		}
		// The eye moves a third of the remaining distance each frame; a blink takes y scale from
		// 0.6 to 0.4, then 0.267, then 0.178.
		tempEyeScale += (eyeTargetScale - tempEyeScale) / EYE_ANIMATION_FACTOR;
		eye.localScale = tempEyeScale;
		// The threshold of 0.7 can only be crossed while afraid, as the eye eases toward 0.7–0.75.
		if (tempEyeScale.y > EYE_IDLE_TARGET_SCALE.y + 0.1f) {
			// Pupil is afraid
			pupil.localScale = tempEyeScale * PUPIL_AFRAID_SCALE_MULTIPLIER;
		}
		else {
			// Pupil is back to normal
			pupil.localScale = PUPIL_SCALE;
		}
		
		// Came back from blinking
		if (tempEyeScale.y < 0.05f) {
			// A closing blink falls below 0.05 after about seven frames from 0.6. The state then
			// returns to IDLE and the eye reopens.
			eyeState = EYE_STATE.IDLE;
		}
	}

	// When blob starts touching something
	private void OnJellyCollisionEnter2D(JellySprite.JellyCollision2D collision) {
		ProcessCollision(collision);
	}

	// While blob keeps touching something
	private void OnJellyCollisionStay2D(JellySprite.JellyCollision2D collision) {
		ProcessCollision(collision);
	}

	// Process collisions on stay/enter
	private void ProcessCollision(JellySprite.JellyCollision2D collision) {
		// The parent of the touched collider identifies the hammer or a tile; colliders without a
		// parent are ignored.
		Transform other = collision.Collision2D.transform;
		Transform parent = other.parent;
		if (parent != null) {
			// GameOver if the hammer collides while he is falling
			if (parent.gameObject == hammer.gameObject && hammer.state == HAMMER_STATE.FALLING) {
				// Touching the hammer ends the game only while its state is FALLING.
				GameScene.instance.EndGame(0, false);
			}
			else {
				Tile tile = parent.GetComponent<Tile>();
				if (tile != null) {
					// Any tile contact, including side contact, refreshes the time that gates
					// jumping and keeps climbing going.
					lastCollisionTime = Time.time;
					
					// Climb if I'm walking against the tile
					if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetMouseButton(0)) {
						// Climbing needs the blob to be moving, with the tile centre under 1 unit
						// away and within 0.4 units of the blob's height. A tile the blob stands
						// on, about a unit lower, fails this test.
						if (Vector2.Distance(transform.position, other.position) < 1f) {
							if (Mathf.Abs(transform.position.y - other.position.y) < 0.4f) {
								climbing = true;
								ChangeGravityScale(CLIMB_GRAVITY_SCALE);
							}
						}
					}
				}
			}
		}
	}
	
	private void MoveLeft() {
		// The flag makes the instruction removal happen only on the first move or jump.
		if (!destroyedInstructions)
			DestroyInstructions();
		jelly.AddForce(MOVE_LEFT_FORCE_VECTOR);
	}
	
	private void MoveRight() {
		if (!destroyedInstructions)
			DestroyInstructions();
		jelly.AddForce(MOVE_RIGHT_FORCE_VECTOR);
	}
	
	private void Jump() {
		if (!destroyedInstructions)
			DestroyInstructions();
		jelly.AddForce(JUMP_FORCE_VECTOR);
		
		MasterAudio.PlaySound("jumpSfx");
	}
	
	private void DestroyInstructions() {
		destroyedInstructions = true;
		GameScene.instance.DestroyInstructions();
	}
	
	private void ChangeGravityScale(float gravityScale) {
		for (int i = jelly.ReferencePoints.Count, j = 0; j < i; j++) {
			JellySprite.ReferencePoint referencePoint = jelly.ReferencePoints[j];
			referencePoint.Body2D.gravityScale = gravityScale;
		}
	}
}
