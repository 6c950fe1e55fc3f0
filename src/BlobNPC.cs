/*
 * Animates the eye of a non-player blob so it watches the hammer, using the same pupil, fear,
 * blink and easing rules as the player blob but driven by Unity's own Update. Start and Update are
 * protected virtual so subclasses can extend them. Start finds the eye and pupil children, and
 * looks up the hammer only when a GameScene instance exists.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class BlobNPC : MonoBehaviour {

	protected const float EYE_RADIUS = 0.05f;
	protected const float EYE_ANIMATION_FACTOR = 3f;
	protected const float BLINK_RANDOM_FACTOR = 0.01f;
	protected static Vector3 EYE_IDLE_TARGET_SCALE = new Vector3(0.6f, 0.6f, 1f);
	protected static Vector3 EYE_BLINKING_TARGET_SCALE = new Vector3(0.6f, 0f, 1f);
	protected const float EYE_AFRAID_RANDOM_SCALE_OFFSET = 0.05f;
	protected static Vector3 EYE_AFRAID_TARGET_SCALE = new Vector3(0.7f, 0.7f, 1f);
	
	protected static Vector3 PUPIL_SCALE = new Vector3(0.75f, 0.75f, 1f);
	protected const float PUPIL_AFRAID_SCALE_MULTIPLIER = 1.5f;
	
	protected Transform eye;
	protected Transform pupil;
	
	protected enum EYE_STATE { IDLE, BLINKING, AFRAID }
	
	/// <summary>
	/// This is private, so subclasses cannot read the hammer reference.
	/// </summary>
	private Hammer hammer;
	
	protected Vector3 tempEyeScale;
	protected Vector3 eyeTargetScale;
	protected Vector3 tempPupilLocalPosition;
	protected EYE_STATE eyeState;
	
	// Hookups
	protected virtual void Start() {
		eye = transform.FindChild("eye");
		pupil = transform.FindChild("pupil");
		if (GameScene.instance != null) {
			hammer = GameScene.instance.hammerGO.transform.GetComponent<Hammer>();
		}
		
		tempEyeScale = eye.localScale;
		eyeTargetScale = tempEyeScale;
		tempPupilLocalPosition = pupil.transform.localPosition;
	}
	
	protected virtual void Update() {
		// Without a GameScene at Start, the hammer stays null and the eye never moves, blinks or
		// scales.
		if (hammer == null)
			return;
		float x = hammer.transform.position.x - transform.position.x;
		float y = hammer.transform.position.y - transform.position.y;
		float angle = Mathf.Atan2(y, x);
		tempPupilLocalPosition.x = Mathf.Cos(angle) * EYE_RADIUS;
		tempPupilLocalPosition.y = Mathf.Sin(angle) * EYE_RADIUS;
		pupil.transform.localPosition = tempPupilLocalPosition;
		
		// Fear applies within 1 unit horizontally of the hammer, blinks start with a 1% chance per
		// frame, and a running blink is never interrupted.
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
		// The eye eases a third of the gap each frame, so it never quite reaches its target.
		tempEyeScale += (eyeTargetScale - tempEyeScale) / EYE_ANIMATION_FACTOR;
		eye.localScale = tempEyeScale;
		// The pupil enlarges only when the eye's y scale passes 0.7, which only the afraid target
		// can reach.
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
			// Seven frames of easing from 0.6 bring y below 0.05, which ends the blink.
			eyeState = EYE_STATE.IDLE;
		}
	}
	
}
