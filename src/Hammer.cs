/*
 * Drives the enemy hammer through a cycle: aim along the top edge, fall toward the bottom, fold
 * back up, then aim again. GameScene calls Step each frame, reads state to freeze tile scrolling
 * during a fall, calls StopFall when the head meets a solid tile, and calls ChangeLevel as depth
 * grows. Moves ease toward a target by a fixed fraction of the gap per frame and snap once within
 * a threshold. Die sets off a timed chain of part explosions that ends in
 * GameScene.GameOver(true).
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;

public enum HAMMER_STATE { AIMING, FALLING, FOLDING, DEAD }

public class Hammer : MonoBehaviour
{
	public const float HEAD_WIDTH = 1;
	public const float HEAD_WIDTH_DIV_2 = HEAD_WIDTH / 2;
	public const float HEAD_HEIGHT = 1;
	public const float HEAD_HEIGHT_DIV_2 = HEAD_HEIGHT / 2;

	private const float POSITION_THRESHOLD = 0.01f;
	private const float FALLING_THRESHOLD = 1;
	public const float SAW_ANGULAR_SPEED = 10;

	/// <summary>
	/// Fall target puts the head's bottom on the screen's bottom edge; fold target puts its top on
	/// the top edge.
	/// </summary>
	private float posFallY = -App.SCREEN_HEIGHT_DIV_2 + HEAD_HEIGHT_DIV_2;
	private float posFoldY = App.SCREEN_HEIGHT_DIV_2 - HEAD_HEIGHT_DIV_2;
	/// <summary>
	/// Horizontal limits keep the whole head a tenth of a unit inside the side edges.
	/// </summary>
	private float minPosX = -App.SCREEN_WIDTH_DIV_2 + HEAD_WIDTH_DIV_2 + 0.1f;
	private float maxPosX = App.SCREEN_WIDTH_DIV_2 - HEAD_WIDTH_DIV_2 - 0.1f;

	private float postFallTime = 0.2f;
	private float postFoldTime = 0.2f;
	private float aimSpeedFactor = 10;
	private float fallSpeedFactor = 15;
	private float foldSpeedFactor = 10;
	
	/// <summary>
	/// Per-frame chance of picking a new random x while resting on the target; ChangeLevel sets it.
	/// </summary>
	private float randomFactor = 0.1f;
	private float aimingTimeBase = 1;

	private Frog frog;
	private Transform saw;
	private float posXRange;
	private float targetPosX;
	private float targetPosY;
	private float aimingTime;
	private float startAimingTime;
	private float endFallingTime;
	private float endFoldingTime;
	
	/// <summary>
	/// Starts as AIMING, the enum's first value.
	/// </summary>
	public HAMMER_STATE state;

	private int level = -1;

	void Start()
	{
		frog = GameObject.Find("hammer/frog").GetComponent<Frog>();
		saw = transform.FindChild("saw");

		// Shifts the frog and chairs down by one minus the fractional part of the screen height; a
		// height of 10.25 shifts them 0.75, and a whole-number height shifts them a full unit.
		float screenHeightRemainder = 1 - (App.SCREEN_HEIGHT % 1);
		Vector3 localPosition = transform.FindChild("frog").transform.localPosition;
		localPosition.y -= screenHeightRemainder;
		transform.FindChild("frog").transform.localPosition = localPosition;
		localPosition = transform.FindChild("chairBackground").transform.localPosition;
		localPosition.y -= screenHeightRemainder;
		transform.FindChild("chairBackground").transform.localPosition = localPosition;
		localPosition = transform.FindChild("chairForeground").transform.localPosition;
		localPosition.y -= screenHeightRemainder;
		transform.FindChild("chairForeground").transform.localPosition = localPosition;
		
		transform.position = new Vector3(transform.position.x, posFoldY, transform.position.z);
		posXRange = maxPosX - minPosX;
		
		// Sets level 0 for the start of the game.
		ChangeLevel();
	}

	public void Step()
	{
		// The saw turns a fixed angle per call, so its speed follows the frame rate.
		saw.Rotate(Vector3.forward, SAW_ANGULAR_SPEED);
		
		
		// DEAD has no case, so only the saw turns.
		switch (state)
		{
		case HAMMER_STATE.AIMING:
			UpdateAiming();
			break;
		case HAMMER_STATE.FALLING:
			UpdateFalling();
			break;
		case HAMMER_STATE.FOLDING:
			UpdateFolding();
			break;
		}
	}
	
	#region AIMING
	
	private void StartAiming()
	{
		state = HAMMER_STATE.AIMING;
		aimingTime = aimingTimeBase + Random.value * aimingTime / 2;
		startAimingTime = Time.time;
		UpdateTargetPosition();
	}
	
	private void UpdateAiming()
	{
		Vector3 pos = transform.position;
		
		// Once on target, the head may jump to a random x each frame with probability
		// randomFactor, which makes late levels less predictable.
		if (Mathf.Abs(pos.x - targetPosX) < POSITION_THRESHOLD)
		{
			pos.x = targetPosX;
			
			if (Random.value < randomFactor)
			{
				targetPosX = GetRandomPositionX();
			}
		}
		else
		{
			pos.x += (targetPosX - pos.x) / aimSpeedFactor;
		}
		
		transform.position = pos;
		
		// The fall starts after aimingTime seconds, whether or not the target was reached.
		if (Time.time - startAimingTime > aimingTime)
		{
			StartFalling();
		}
	}
	
	#endregion
	#region FALLING
	
	private void StartFalling()
	{
		state = HAMMER_STATE.FALLING;
		targetPosY = posFallY;
		// Negative infinity marks that the landing time has not been recorded yet.
		endFallingTime = float.NegativeInfinity;

		MasterAudio.StopAllOfSound("hammerSfx");
		MasterAudio.PlaySound("fallSfx");
	}
	
	private void UpdateFalling()
	{
		Vector3 pos = transform.position;
		
		// Falling snaps within a whole unit of the bottom, far looser than the 0.01 used when
		// folding, so the hit lands quickly after the slow tail of the ease.
		if (Mathf.Abs(pos.y - targetPosY) < FALLING_THRESHOLD)
		{
			pos.y = targetPosY;

			// On the first frame at the bottom the hit is shown; the head then waits postFallTime
			// before folding.
			if (endFallingTime == float.NegativeInfinity)
			{
				endFallingTime = Time.time;
				ShowHit();
			}
			else if (Time.time - endFallingTime > postFallTime)
			{
				StartFolding();
			}
		}
		else
		{
			pos.y += (targetPosY - pos.y) / fallSpeedFactor;
		}
		
		transform.position = pos;
	}
	
	#endregion
	#region FOLDING
	
	private void StartFolding()
	{
		state = HAMMER_STATE.FOLDING;
		targetPosY = posFoldY;
		endFoldingTime = float.NegativeInfinity;

		MasterAudio.PlaySound("hammerSfx");
	}
	
	private void UpdateFolding()
	{
		Vector3 pos = transform.position;
		if (Mathf.Abs(pos.y - targetPosY) < POSITION_THRESHOLD)
		{
			pos.y = targetPosY;

			if (endFoldingTime == float.NegativeInfinity)
			{
				endFoldingTime = Time.time;
			}
			else if (Time.time - endFoldingTime > postFoldTime)
			{
				StartAiming();
			}
		}
		else
		{
			pos.y += (targetPosY - pos.y) / foldSpeedFactor;
		}
		
		transform.position = pos;
	}
	
	#endregion

	/// <summary>
	/// While playing, picks with 90% chance a random live tile no more than two units below the saw
	/// and aims half a unit to its left or right, so the head straddles a tile edge; otherwise, or
	/// with no such tile, it aims at the blob. In other states it aims anywhere. The result is
	/// clamped to the head's limits.
	/// </summary>
	private void UpdateTargetPosition()
	{
		if (GameScene.instance.state == GameState.PLAYING)
		{
			List<Tile> tiles = GameScene.instance.tiles;
			List<Tile> targets = new List<Tile>();

			Tile tile;
			int count = tiles.Count;
			for (int i = 0; i < count; i++)
			{
				tile = tiles[i];
				if (!tile.destroyed && tile.transform.position.y > saw.transform.position.y - 2)
				{
					targets.Add(tile);
				}
			}
			
			count = targets.Count;
			if (count > 0 && Random.value < 0.9f)
			{
				// Random.value can be 1, which takes the last target.
				Tile target = targets[Mathf.Min(Mathf.FloorToInt(count * Random.value), count - 1)];
				targetPosX = target.transform.position.x;
			
				if (Random.value < 0.5f)
				{
					targetPosX += 0.5f;
				}
				else
				{
					targetPosX -= 0.5f;
				}
			}
			else
			{
				targetPosX = GameScene.instance.blob.transform.position.x;
			}
		}
		else
		{
			targetPosX = GetRandomPositionX();
		}
		
		if (targetPosX < minPosX)
		{
			targetPosX = minPosX;
		}
		else if (targetPosX > maxPosX)
		{
			targetPosX = maxPosX;
		}
		
		MasterAudio.PlaySound("hammerSfx");
	}
	
	private float GetRandomPositionX()
	{
		return minPosX + Random.value * posXRange;
	}
	
	private void ShowHit()
	{
		GameObject hitIns = Instantiate(Resources.Load(Paths.HAMMER_HIT_PREFAB) as GameObject) as GameObject;
		hitIns.transform.position = new Vector3(transform.position.x, transform.position.y - HEAD_HEIGHT_DIV_2, hitIns.transform.position.z);

		MasterAudio.PlaySound("hammerHitSfx");
	}
	
	/// <summary>
	/// Each eight units of rounded progress is one level, capped at 9; 25.4 rounds to 25, level 3,
	/// giving randomFactor 0.015. Only a level change updates randomFactor.
	/// </summary>
	public void ChangeLevel(float totalProgress = 0)
	{
		int progress = Mathf.RoundToInt(totalProgress);

		int newLevel;
		if (progress < 8)
		{
			newLevel = 0;
		}
		else if (progress < 16)
		{
			newLevel = 1;
		}
		else if (progress < 24)
		{
			newLevel = 2;
		}
		else if (progress < 32)
		{
			newLevel = 3;
		}
		else if (progress < 40)
		{
			newLevel = 4;
		}
		else if (progress < 48)
		{
			newLevel = 5;
		}
		else if (progress < 56)
		{
			newLevel = 6;
		}
		else if (progress < 64)
		{
			newLevel = 7;
		}
		else if (progress < 72)
		{
			newLevel = 8;
		}
		else if (progress < 80)
		{
			newLevel = 9;
		}
		else
		{
			newLevel = 9;
		}

		if (level != newLevel)
		{
			Debug.Log("ChangeLevel: " + newLevel);
			level = newLevel;
			
			switch (level)
			{
			case 0:
			case 1:
			case 2:
				randomFactor = 0;
				break;
			case 3:
			case 4:
			case 5:
				randomFactor = 0.015f;
				break;
			case 6:
			case 7:
				randomFactor = 0.02f;
				break;
			case 8:
				randomFactor = 0.03f;
				break;
			case 9:
				randomFactor = 0.05f;
				break;
			}
		}
	}
	
	/// <summary>
	/// Skips the rest of the fall and the post-fall pause, so the hammer rises from where it
	/// struck.
	/// </summary>
	public void StopFall()
	{
		ShowHit();
		StartFolding();
	}

	/// <summary>
	/// Parts explode a quarter second apart from the head down the arm; the frog goes last, two
	/// seconds after the final arm.
	/// </summary>
	public void Die()
	{
		state = HAMMER_STATE.DEAD;
		frog.Stop();

		StartCoroutine(DelayedExplosion(1, transform.FindChild("head")));
		StartCoroutine(DelayedExplosion(1.25f, transform.FindChild("arm0")));
		StartCoroutine(DelayedExplosion(1.5f, transform.FindChild("arm1")));
		StartCoroutine(DelayedExplosion(1.75f, transform.FindChild("arm2")));
		StartCoroutine(DelayedExplosion(2, transform.FindChild("arm3")));
		StartCoroutine(DelayedExplosion(2.25f, transform.FindChild("arm4")));
		StartCoroutine(DelayedExplosion(2.5f, transform.FindChild("arm5")));
		StartCoroutine(DelayedExplosion(4.5f, transform.FindChild("frog")));
	}
	
	IEnumerator DelayedExplosion(float delay, Transform transform)
	{
		yield return new WaitForSeconds(delay);
		Explosion(transform);
	}

	/// <summary>
	/// The parameter shadows the component's own transform, so hammer children are found through
	/// this.transform. Every part but the frog gets an explosion effect; the frog's turn adds the
	/// win bonus, calls GameOver and shows stars.
	/// </summary>
	void Explosion(Transform transform)
	{
		Vector3 pos;
		if (transform.gameObject.name != "frog")
		{
			GameObject explosionIns = Instantiate(Resources.Load(Paths.EXPLOSION_PREFAB) as GameObject) as GameObject;
			pos = explosionIns.transform.position;
			pos.x = transform.position.x;
			pos.y = transform.position.y;
			explosionIns.transform.position = pos;
			
			MasterAudio.PlaySound("explosionSfx");
		}
		
		if (transform.gameObject.name == "frog")
		{
			// destroy background and foreground chairs
			Destroy(this.transform.FindChild("chairBackground").gameObject);
			Destroy(this.transform.FindChild("chairForeground").gameObject);

			GameScene.instance.IncreaseWinPoints();
			GameScene.instance.GameOver(true);

			// stars
			GameObject starsIns = Instantiate(Resources.Load(Paths.STARS_PREFAB) as GameObject) as GameObject;
			pos = starsIns.transform.position;
			pos.x = transform.position.x;
			pos.y = transform.position.y;
			starsIns.transform.position = pos;
			
			// sound
			MasterAudio.PlaySound("explosionSfx");
		}
		else if (transform.gameObject.name == "head")
		{
			// destroy saw
			Destroy(this.transform.FindChild("saw").gameObject);
		}
		else if (transform.gameObject.name == "arm5")
		{
			// play frog animation
			frog.Play(Frog.ANIMATIONS.MOVE);

			// sound
			MasterAudio.PlaySound("exclamationSfx");
		}
		
		// The exploded part itself is always removed, after any extra effects for the frog, head
		// or last arm.
		Destroy(transform.gameObject);
	}
}
