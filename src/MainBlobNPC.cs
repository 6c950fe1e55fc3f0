/*
 * Drives the title-screen family blobs. Each frame it may make the blob jump, points the pupil
 * toward a target and animates blinking. The target comes from the object's name and switches to
 * the ship when ShipAppears is called. After ShipLeft, jumping stops and the pupil follows a
 * randomly moving point.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MainBlobNPC : BlobNPC {
	private const float JUMP_RANDOM_FACTOR = 0.1f;
	private const float MIN_TIME_BETWEEN_JUMPS = 3f;
	private const float MOVE_RANDOM_FORCE = 100f;
	private const float JUMP_FORCE = 250f;
	private const float CHANGE_TARGET_RANDOM_FACTOR = 0.01f;
	
	private UnityJellySprite jelly;
	/// <summary>
	/// Holds Time.time of the latest jump and keeps at least 3 s between jumps.
	/// </summary>
	private float timeSinceLastJump;
	private Transform he;
	private Transform she;
	private Transform kid;
	private Transform ship;
	private Transform target;
	
	private bool dadLeft;
	private Vector2 dadLeftTargetPosition;
	
	protected override void Start() {
		base.Start();
		
		jelly = GetComponent<UnityJellySprite>();
		he = GameObject.Find("ground/heBlobNPC").transform;
		she = GameObject.Find("ground/sheBlobNPC").transform;
		kid = GameObject.Find("ground/kidBlobNPC").transform;

		GetTarget();
	}
	
	protected override void Update() {
		if(Random.value < JUMP_RANDOM_FACTOR && ship == null && !dadLeft && Time.time - timeSinceLastJump > MIN_TIME_BETWEEN_JUMPS) {
			// The horizontal push is the difference of two random values scaled by 100, so it lies
			// between -100 and 100, with 250 upward.
			jelly.AddForce(new Vector2(Random.value * MOVE_RANDOM_FORCE - Random.value * MOVE_RANDOM_FORCE, JUMP_FORCE));
			timeSinceLastJump = Time.time;
			
			MasterAudio.PlaySound("jumpSfx");
		}
		
		if(dadLeft && Random.value < CHANGE_TARGET_RANDOM_FACTOR) {
			// About a 1% chance per frame to pick a new point on the top edge anywhere across the
			// screen width; until the first pick the point is (0, 0), which puts the pupil at
			// angle 0, to the right.
			dadLeftTargetPosition = new Vector2(-App.SCREEN_WIDTH_DIV_2 + Random.value * App.SCREEN_WIDTH, App.SCREEN_HEIGHT_DIV_2);
		}
		
		float dx = dadLeft ? dadLeftTargetPosition.x : target.position.x - transform.position.x;
		float dy = dadLeft ? dadLeftTargetPosition.y : target.position.y - transform.position.y;
		// Atan2 gives the direction and the pupil sits on a circle of EYE_RADIUS: dx = 1 and dy =
		// 1 give 45 degrees, so x = y ≈ 0.707 × EYE_RADIUS.
		float radians = Mathf.Atan2(dy, dx);
		tempPupilLocalPosition.x = Mathf.Cos(radians) * EYE_RADIUS;
		tempPupilLocalPosition.y = Mathf.Sin(radians) * EYE_RADIUS;
		
		pupil.transform.localPosition = tempPupilLocalPosition;
		
		if(eyeState != EYE_STATE.BLINKING) {
			eyeState = EYE_STATE.IDLE;
			if(Random.value < BLINK_RANDOM_FACTOR) {
				eyeState = EYE_STATE.BLINKING;
			}
		}
		
		switch(eyeState) {
		case EYE_STATE.IDLE:
			eyeTargetScale = EYE_IDLE_TARGET_SCALE;
			break;
		case EYE_STATE.BLINKING:			
			eyeTargetScale = EYE_BLINKING_TARGET_SCALE;
			break;
		}
		
		// Moves the scale toward its target by 1/EYE_ANIMATION_FACTOR of the remaining gap each
		// frame.
		tempEyeScale += (eyeTargetScale - tempEyeScale) / EYE_ANIMATION_FACTOR;
		
		eye.localScale = tempEyeScale;

	 	if(tempEyeScale.y > EYE_IDLE_TARGET_SCALE.y + 0.1f) { // Blob is afraid
			pupil.localScale = tempEyeScale * PUPIL_AFRAID_SCALE_MULTIPLIER;
		} else {
			pupil.localScale = PUPIL_SCALE;
		}
		
		// A blink ends once the eye is nearly closed, which lets it reopen toward the idle scale.
		if(tempEyeScale.y < 0.05f) {
			eyeState = EYE_STATE.IDLE;
		}
		
		if(gameObject.name == "kidBlobNPC" && ship == null && !dadLeft && Random.value < CHANGE_TARGET_RANDOM_FACTOR) {
			GetTarget();
		}
	}
	
	private void GetTarget() {
		switch(gameObject.name) {
		case "heBlobNPC":
		case "sheBlobNPC":
			target = kid;
			break;
		case "kidBlobNPC":
			target = Random.value < 0.5f ? he : she;
			break;
		}
	}
	
	public void ShipAppears() {
		// Relies on the spawned ship already being named frogShip.
		ship = GameObject.Find("frogShip").transform;
		target = ship;
	}
	
	public void ShipLeft() {
		ship = null;
		dadLeft = true;
	}
}
