/*
 * Sets up a coin or gem sprite and moves it on each Step. It sways on a sine wave around its
 * starting x with a random radius and speed, moves vertically by the amount passed in and spins 2
 * degrees per call. Initialize must run before Step, because it captures the starting position.
 */
using UnityEngine;

public enum COLLECTABLE_TYPE { NONE, COIN, GEM }

public class Collectable : MonoBehaviour {

	private const float PIXELS_TO_UNITS = 128f;
	private const float TEXTURE_SIZE = 64f;
	/// <summary>
	/// A 64-pixel texture at 128 pixels per unit gives a size of 0.5 units.
	/// </summary>
	public const float SIZE = TEXTURE_SIZE / PIXELS_TO_UNITS;
	public const float SIZE_DIV_2 = SIZE / 2f;
	private Rect SPRITE_RECT = new Rect(0, 0, TEXTURE_SIZE, TEXTURE_SIZE);
	private Vector2 SPRITE_PIVOT = new Vector2(0.5f, 0.5f);
	
	private const float MIN_RADIUS = 0.15f;
	private const float RANDOM_RADIUS_RANGE = 0.15f;
	private const float ROTATION_SPEED = 2f;
	private const float MIN_ANGLE_PROGRESS = 0.05f;
	private const float RANDOM_ANGLE_PROGRESS_RANGE = 0.05f;
	
	public COLLECTABLE_TYPE type;
	
	private Vector3 tempPosition;
	private float initialPositionX;
	private float radius;
	private float angle;
	private float angleProgress;
	public bool collected;
	
	public void Initialize(COLLECTABLE_TYPE type) {
		this.type = type;
		tempPosition = transform.position;
		initialPositionX = tempPosition.x;
		// The radius ranges from 0.15 to 0.3 and the angle step from 0.05 to 0.1 radians per Step.
		radius = MIN_RADIUS + Random.value * RANDOM_RADIUS_RANGE;
		angle = Random.value;
		angleProgress = MIN_ANGLE_PROGRESS + Random.value * RANDOM_ANGLE_PROGRESS_RANGE;
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		// NONE leaves the existing sprite unchanged.
		if (type == COLLECTABLE_TYPE.COIN) {
			spriteRenderer.sprite = Sprite.Create(
				Resources.Load("Sprites/collectableCoin") as Texture2D, 
				SPRITE_RECT,
				SPRITE_PIVOT,
				PIXELS_TO_UNITS
			);
		}
		else if (type == COLLECTABLE_TYPE.GEM) {
			spriteRenderer.sprite = Sprite.Create(
				Resources.Load("Sprites/collectableGem") as Texture2D, 
				SPRITE_RECT,
				SPRITE_PIVOT,
				PIXELS_TO_UNITS
			);
		}
	}
	
	public void Step(float deltaProgress) {
		angle += angleProgress;
		tempPosition.x = initialPositionX + Mathf.Sin(angle) * radius;
		// Step adds to a stored y, so any other change to the transform's position is overwritten
		// on the next Step.
		tempPosition.y += deltaProgress;
		transform.position = tempPosition;
		transform.Rotate(Vector3.forward, ROTATION_SPEED);
	}
}
