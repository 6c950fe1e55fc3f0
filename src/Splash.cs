/*
 * Plays a sound, sets a random spin and grows the object each frame from a quarter toward three
 * quarters scale, slowing near the target.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Splash : MonoBehaviour {

		private const float INITIAL_SCALE = .25f;
		private const float TARGET_SCALE = .75f;
		private const float ANIMATION_FACTOR = 5;
		
		private Vector3 tempScale;
		
		private void Awake () {
				
				transform.localScale = new Vector3(INITIAL_SCALE, INITIAL_SCALE, 1);
				transform.eulerAngles = new Vector3(0, 0, Random.value * 360);
				
				tempScale = transform.localScale;

				MasterAudio.PlaySound("splashSfx");

		}
		
		private void Update () {
				
				// A fifth of the gap per frame: 0.25, 0.35, 0.43 and so on; z stays at 1.
				tempScale.x += (TARGET_SCALE - tempScale.x) / ANIMATION_FACTOR;
				tempScale.y = tempScale.x;
				transform.localScale = tempScale;
		}
}
