/*
 * Runs a one-shot HOTween sequence. The ship grows from zero while flying from beyond the
 * top-right corner to the top-left, waits, then flies to heBlobNPC and destroys it. It then
 * shrinks and leaves to the right before telling MainScene and destroying itself. Each stage
 * starts from the previous tween's OnComplete, so the stages run strictly in order. Music fades
 * out on arrival and back in on leaving, with a sound effect at each end.
 */
using UnityEngine;
using Holoville.HOTween;
using DarkTonic.MasterAudio;

public class FrogShip : MonoBehaviour {

	private const float IN_DURATION = 2f;
	private const float HUNT_DURATION = 3f;
	private const float HUNT_DELAY = 3f;
	
	private const float OUT_DURATION = 1f;
	private const float OUT_DELAY = 2f;
	
	private const float BOUNCE_RADIUS = 0.1f;
	private const float FADE_MUSIC_DURATION = 3f;
		
	private Transform ship;
	private Transform he;
	private Vector3 offScreenPosition;
	
	private bool bounce = true;
	
	private void Start() {
		ship = transform.FindChild("frogShipInternal");
		he = GameObject.Find("container/ground/heBlobNPC").transform;
		SpriteRenderer shipSpriteRenderer = ship.GetComponent<SpriteRenderer>();
		Vector3 shipSize = shipSpriteRenderer.bounds.size;
		
		// The start point lies half the ship's size beyond the top-right screen edge, in world
		// units centred on 0.
		offScreenPosition = new Vector3(
			App.SCREEN_WIDTH_DIV_2 + shipSize.x / 2f,
			App.SCREEN_HEIGHT_DIV_2 + shipSize.y / 2f,
			transform.position.z
		);
		
		transform.localScale = Vector3.zero;
		transform.position = offScreenPosition;
		
		HOTween.To(transform, IN_DURATION, new TweenParms()
			.Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseOutQuint)
		);
		// Both tweens share IN_DURATION, so scale and position finish together; only the position
		// tween chains on to the next stage.
		HOTween.To(transform, IN_DURATION, new TweenParms()
			.Prop("position", new Vector3(
				-App.SCREEN_WIDTH_DIV_2 + shipSize.x / 2f, 
				App.SCREEN_HEIGHT_DIV_2 - shipSize.y / 2f - 0.2f,
				transform.position.z
			))
			.Ease(EaseType.EaseOutQuint)
			.OnComplete(AppearedComplete)
		);
		
		MasterAudio.FadePlaylistToVolume(0, FADE_MUSIC_DURATION);
		
		MasterAudio.PlaySound("spaceShipInSfx");
	}
	
	private void AppearedComplete() {
		// The target is read when this runs, so the ship flies to where heBlobNPC stood at that
		// moment.
		HOTween.To(transform, HUNT_DURATION, new TweenParms()
			.Prop("position", new Vector3(
				he.transform.position.x, 
				he.transform.position.y,
				transform.position.z
			))
			.Ease(EaseType.EaseOutQuad)
			.Delay(HUNT_DELAY)
			.OnComplete(Leave)
		);
	}
	
	private void Leave() {
		Destroy(he.gameObject);
		bounce = false;
		// The exit x is the screen's right edge, and the exit y keeps the original off-screen
		// height.
		offScreenPosition.x = App.SCREEN_WIDTH_DIV_2;
		
		HOTween.To(transform, OUT_DURATION, new TweenParms()
			.Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInQuint)
			.Delay(OUT_DELAY)
		);
		HOTween.To(transform, OUT_DURATION, new TweenParms()
			.Prop("position", offScreenPosition)
			.Ease(EaseType.EaseInQuint)
			.Delay(OUT_DELAY)
			.OnStart(OnLeaveStart)
			.OnComplete(DestroyShip)
		);
	}
	
	private void OnLeaveStart() {
		MasterAudio.FadePlaylistToVolume(1, FADE_MUSIC_DURATION);
		MasterAudio.PlaySound("spaceShipOutSfx");
	}
	
	private void DestroyShip() {
		MainScene.instance.ShipLeft();
		Destroy(gameObject);
	}
	
	private void Update() {
		if (bounce) {
			// The inner ship bobs ±0.1 units on a sine of elapsed time. The outer transform
			// carries the tweens, so the two motions add together.
			ship.transform.localPosition = new Vector3(ship.transform.localPosition.x, Mathf.Sin(Time.time) * BOUNCE_RADIUS, ship.transform.localPosition.z);
		}
	}
}
