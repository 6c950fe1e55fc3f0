/*
 * Animates a flying blob each frame: a random blink on the eye inherited from BlobNPC, both wings
 * swinging and the body bobbing on a sine wave, all shifted by a per-instance random phase.
 */
using UnityEngine;

public class ScoresBlobNPC : BlobNPC {


	private const float WING_SPEED_FACTOR = 2f;
	private const float WING_RADIUS = 50f;

	private const float BOUNCE_SPEED_FACTOR = 2f;
	private const float BOUNCE_RADIUS = 0.25f;

	private Transform wingL, wingR;
	private float offset, initialPositionY;

	protected override void Start () {
		base.Start();

		// The eye's scene scale becomes the open-eye target, so a blink returns it to its authored
		// size.
		EYE_IDLE_TARGET_SCALE = eye.localScale;

		wingL = this.transform.FindChild("wingL");
		wingR = this.transform.FindChild("wingR");

		initialPositionY = this.transform.localPosition.y;

		// Random phase from 0 to 100, so several blobs do not flap and bob in step.
		offset = Random.value * 100;
	}

	// Animación de ojos y posición de las alas en en update
	protected override void Update () {
		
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
		
		// The eye closes 1/EYE_ANIMATION_FACTOR of the remaining gap each frame; once nearly shut
		// (y < 0.05), the state returns to IDLE and the eye reopens.
		tempEyeScale += (eyeTargetScale - tempEyeScale) / EYE_ANIMATION_FACTOR;
		eye.localScale = tempEyeScale;
		
		if(tempEyeScale.y < 0.05f) {
			eyeState = EYE_STATE.IDLE;
		}

		wingL.eulerAngles = new Vector3(0, Mathf.Sin(Time.time * WING_SPEED_FACTOR + offset) * WING_RADIUS,0);
		wingR.eulerAngles = new Vector3(0, Mathf.Sin(Time.time * WING_SPEED_FACTOR + offset) * WING_RADIUS,0);
		transform.localPosition = new Vector3(transform.localPosition.x, initialPositionY + Mathf.Sin(Time.time * BOUNCE_SPEED_FACTOR + offset) * BOUNCE_RADIUS, transform.localPosition.z);
	}


}
