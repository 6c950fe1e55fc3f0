/*
 * Plays frame ranges of the loaded frog sprites (idle 0–47, move 48–82, talk 83–143), advancing
 * one sprite every second Update while the frog is visible. When a range passes its end, playback
 * falls back to idle. Stop freezes the current sprite until Play is called again.
 */
using UnityEngine;
using Holoville.HOTween;

public class Frog : MonoBehaviour {

	private const int ANIMATION_IDLE_START_INDEX = 0;
	private const int ANIMATION_IDLE_END_INDEX = 47;
	
	private const int ANIMATION_MOVE_START_INDEX = 48;
	private const int ANIMATION_MOVE_END_INDEX = 82;
	
	private const int ANIMATION_TALK_START_INDEX = 83;
	private const int ANIMATION_TALK_END_INDEX = 143;
	
	private const int FRAME_RATE_DIVISOR = 2;
	
	public enum ANIMATIONS {IDLE, MOVE, TALK}
	
	private SpriteRenderer spriteRenderer;
	private Sprite[] sprites;
	private int spriteIndex, frameCounter, animationEndIndex;
	private bool animate = true;
	
	private void Start() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		sprites = Resources.LoadAll<Sprite>("Sprites/frog");
		Play(ANIMATIONS.IDLE);
	}
	
	private void Update() {
		if (spriteRenderer.isVisible && animate) {
			frameCounter++;
			// At 60 frames per second this shows about 30 sprites per second.
			if (frameCounter % FRAME_RATE_DIVISOR == 0) {
				// The end check comes before drawing, so the last index is still shown. Talk shows
				// 83 through 143, and the next tick starts idle at 0.
				if (spriteIndex > animationEndIndex) {
					Play(ANIMATIONS.IDLE);
				}
				spriteRenderer.sprite = sprites[spriteIndex];	
				spriteIndex++;
			}
		}
	}
	
	public void Play(ANIMATIONS animation) {
		animate = true;
		switch (animation) {
			case ANIMATIONS.IDLE:
				spriteIndex = ANIMATION_IDLE_START_INDEX;
				animationEndIndex = ANIMATION_IDLE_END_INDEX;
				break;
			case ANIMATIONS.MOVE:
				spriteIndex = ANIMATION_MOVE_START_INDEX;
				animationEndIndex = ANIMATION_MOVE_END_INDEX;
				break;
			case ANIMATIONS.TALK:
				spriteIndex = ANIMATION_TALK_START_INDEX;
				animationEndIndex = ANIMATION_TALK_END_INDEX;
				break;
		}
	}
	
	public void Stop() {
		animate = false;
	}

}
