/*
 * Plays a scripted intro cutscene by chaining camera and hammer tweens, where each tween's
 * OnComplete callback starts the next step, so the whole sequence runs from one call in Start with
 * no state machine. Start caches the scene objects, hides the splashes and the exclamation, then
 * picks the entry point from the flag set by Initialize. The hammer steps share
 * hammerFoldedPositionY, which is captured before the first fall and reused to lift the hammer
 * back. Most sounds fire from OnStart callbacks so they line up with motion after each delay, and
 * FinishIntro removes intro audio and hands control to the game scene.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Runs the intro as a chain of HOTween tweens, each OnComplete starting the next step. The long
/// version runs ShowFrog, ShowBlob, MoveToBlob0, ProcessBlob0, DestroyBlob0, MoveToBlob1,
/// ProcessBlob1, DestroyBlob1, MoveToBlob, ProcessBlob, ShowFrogAfterEscape, ShowBlobAfterEscape and
/// FinishIntro. The short version enters the chain at ProcessBlob.
/// </summary>
public class Intro : MonoBehaviour {
	private const EaseType MOVE_CAMERA_EASE_TYPE = EaseType.EaseOutQuad;
	private const EaseType MOVE_HAMMER_EASE_TYPE = EaseType.EaseOutQuad;
	private const EaseType HAMMER_FALL_EASE_TYPE = EaseType.EaseOutQuad;
	private const EaseType HAMMER_FOLD_EASE_TYPE = EaseType.EaseOutQuad;
	private const EaseType EXCLAMATION_EASE_TYPE = EaseType.EaseOutElastic;
	/// <summary>
	/// Each DELAY is the seconds HOTween waits before its tween starts and each DURATION is the
	/// tween's length in seconds, so a step lasts delay plus duration; for example ShowFrog takes
	/// 2.3 + 1.5 = 3.8 s.
	/// </summary>
	private const float SHOW_FROG_ANIMATION_DELAY = 2.3f;
	private const float SHOW_FROG_ANIMATION_DURATION = 1.5f;
	private const float SHOW_BLOB_ANIMATION_DELAY = 2f;
	private const float SHOW_BLOB_ANIMATION_DURATION = 1.6f;
	private const float MOVE_HAMMER_ANIMATION_DELAY = 1f;
	private const float MOVE_HAMMER_ANIMATION_DURATION = 1f;
	private const float HAMMER_FALL_ANIMATION_DELAY = 1f;
	private const float HAMMER_FALL_ANIMATION_DURATION = 0.25f;
	private const float HAMMER_FOLD_ANIMATION_DELAY = 1f;
	private const float HAMMER_FOLD_ANIMATION_DURATION = 1f;
	private const float SHOW_FROG_AFTER_ESCAPE_ANIMATION_DELAY = 1f;
	private const float SHOW_FROG_AFTER_ESCAPE_ANIMATION_DURATION = 1f;
	private const float SHOW_BLOB_AFTER_ESCAPE_ANIMATION_DELAY = 2f;
	private const float SHOW_BLOB_AFTER_ESCAPE_ANIMATION_DURATION = 1f;
	/// <summary>
	/// Seconds the escape coroutine waits after ProcessBlob; it is 0.1 s shorter than
	/// HAMMER_FALL_ANIMATION_DELAY, so the blob is pushed just before the hammer starts falling.
	/// </summary>
	private const float BLOB_ESCAPE_DELAY = 0.9f;
	/// <summary>
	/// Force applied to the blob's jelly body: 100 to the right and 250 upward.
	/// </summary>
	private static Vector2 BLOB_ESCAPE_FORCE = new Vector2(100f, 250f);
	private const float EXCLAMATION_ANIMATION_DURATION = 0.5f;
	
	/// <summary>
	/// Chooses the entry point in Start; it stays false unless Initialize runs before Start, which
	/// gives the short version.
	/// </summary>
	private bool longVersion;
	private Frog frog;
	private Transform hammer;
	private Transform saw;
	private Transform blob;
	private Transform blobNPC0;
	private Transform blobNPC1;
	private GameObject splash0;
	private GameObject splash1;
	private Transform exclamation;
	
	/// <summary>
	/// Hammer height saved in ProcessBlob0 before the first fall; DestroyBlob0 and DestroyBlob1
	/// both tween back to it, so ProcessBlob0 must run first on the long path.
	/// </summary>
	private float hammerFoldedPositionY;
	
	private void Start() {
		frog = GameObject.Find("hammer/frog").GetComponent<Frog>();
		hammer = GameObject.Find("hammer").transform;
		saw = GameObject.Find("hammer/saw").transform;
		blob = GameObject.Find("blob").transform;
		blobNPC0 = transform.FindChild("blobNPC0").transform;
		blobNPC1 = transform.FindChild("blobNPC1").transform;
		splash0 = transform.FindChild("splash0").gameObject;
		splash1 = transform.FindChild("splash1").gameObject;
		exclamation = transform.FindChild("exclamation");
		
		// Adds BlobNPC to the player blob for the length of the intro; FinishIntro removes this
		// component again.
		blob.gameObject.AddComponent<BlobNPC>();
		
		splash0.SetActive(false);
		splash1.SetActive(false);
		exclamation.gameObject.SetActive(false);
		// Moves this object up by its own distance from the top screen edge: with y = 7 and
		// SCREEN_HEIGHT_DIV_2 = 5 it ends at 9.
		transform.position = new Vector3(transform.position.x, transform.position.y + (transform.position.y - App.SCREEN_HEIGHT_DIV_2), transform.position.z);
		
		if(longVersion) {
			ShowFrog();
		} else {
			// The short path applies the result of both earlier hits at once by showing both
			// splashes and removing both NPC blobs, then drops the hammer at its current x because
			// MoveToBlob is skipped.
			splash0.SetActive(true);
			Destroy(blobNPC0.gameObject);
			splash1.SetActive(true);
			Destroy(blobNPC1.gameObject);
			ProcessBlob();
		}
		
		// Pauses the music playlist for the intro; FinishIntro resumes it.
		MasterAudio.PausePlaylist();
	}
	
	/// <summary>
	/// Must be called before Start runs, for example right after the component is added, or Start
	/// reads the flag while it is still false.
	/// </summary>
	public void Initialize(bool longVersion) {
		this.longVersion = longVersion;
	}
	
	private void ShowFrog() {
		Vector3 cameraPosition = Camera.main.transform.position;
		// Centers the camera a quarter screen height below the frog: with the frog at y = 8 and
		// SCREEN_HEIGHT_DIV_2 = 5 the camera goes to y = 5.5.
		cameraPosition.y = frog.transform.position.y - App.SCREEN_HEIGHT_DIV_2 / 2f;
		
		HOTween.To(Camera.main.transform, SHOW_FROG_ANIMATION_DURATION, new TweenParms().Prop("position", cameraPosition).Ease(MOVE_CAMERA_EASE_TYPE).Delay(SHOW_FROG_ANIMATION_DELAY).OnStart(OnStartShowFrog).OnComplete(ShowBlob));
		
		// Plays at once rather than from OnStart, so this sound begins 2.3 s before the camera
		// moves.
		MasterAudio.PlaySound("camera0Sfx");
	}
	
	private void OnStartShowFrog() {
		
	}
	
	private void ShowBlob() {
		frog.Play(Frog.ANIMATIONS.IDLE);
		
		Vector3 cameraPosition = Camera.main.transform.position;
		cameraPosition.y = 0f;
		
		HOTween.To(Camera.main.transform, SHOW_BLOB_ANIMATION_DURATION, new TweenParms().Prop("position", cameraPosition).Ease(MOVE_CAMERA_EASE_TYPE).Delay(SHOW_BLOB_ANIMATION_DELAY).OnStart(OnStartShowBlob).OnComplete(MoveToBlob0));
	}
	
	private void OnStartShowBlob() {
		MasterAudio.PlaySound("camera1Sfx");
	}
	
	private void OnStartMoveToBlob() {
		MasterAudio.PlaySound("hammerSfx");
	}
	
	private void OnStartProcessBlob() {
		MasterAudio.PlaySound("fallSfx");
	}
	
	private void OnStartFoldingAfterDestroyBlob() {
		MasterAudio.PlaySound("hammerSfx");
	}
	
	private void MoveToBlob0() {
		Vector3 hammerPosition = hammer.position;
		// Only x changes, so the hammer slides sideways above the first NPC blob and keeps its
		// current height.
		hammerPosition.x = blobNPC0.position.x;
		
		HOTween.To(hammer, MOVE_HAMMER_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(MOVE_HAMMER_EASE_TYPE).Delay(MOVE_HAMMER_ANIMATION_DELAY).OnStart(OnStartMoveToBlob).OnComplete(ProcessBlob0));
	}
	
	private void ProcessBlob0() {
		// Saved before the fall so that the fold tweens can restore this height.
		hammerFoldedPositionY = hammer.position.y;
		
		Vector3 hammerPosition = hammer.position;
		// The fall target is 2.5 units above the bottom edge: with SCREEN_HEIGHT_DIV_2 = 5 the
		// hammer drops to y = -2.5. ProcessBlob1 and ProcessBlob use the same target.
		hammerPosition.y = -App.SCREEN_HEIGHT_DIV_2 + 0.5f + 2f;
		
		HOTween.To(hammer, HAMMER_FALL_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(HAMMER_FALL_EASE_TYPE).Delay(HAMMER_FALL_ANIMATION_DELAY).OnStart(OnStartProcessBlob).OnComplete(DestroyBlob0));
	}
	
	private void DestroyBlob0() {
		// Spawns the hit effect from a Resources prefab half a unit below the hammer and keeps the
		// prefab's own z.
		GameObject hammerHit = Instantiate(Resources.Load(Paths.HAMMER_HIT_PREFAB) as GameObject) as GameObject;
		hammerHit.transform.position = new Vector3(hammer.position.x, hammer.position.y - 0.5f, hammerHit.transform.position.z);
		
		splash0.SetActive(true);
		// The splash appears and the NPC is destroyed in the frame of the impact, so blobNPC0 must
		// not be used after this.
		Destroy(blobNPC0.gameObject);
		
		Vector3 hammerPosition = hammer.position;
		hammerPosition.y = hammerFoldedPositionY;
		
		HOTween.To(hammer, HAMMER_FOLD_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(HAMMER_FOLD_EASE_TYPE).Delay(HAMMER_FOLD_ANIMATION_DELAY).OnStart(OnStartFoldingAfterDestroyBlob).OnComplete(MoveToBlob1));
		
		// The impact sounds play at once, while the fold tween's own sound waits for its 1 s
		// delay.
		MasterAudio.PlaySound("hammerHitSfx");
		MasterAudio.PlaySound("splashIntro1Sfx");
	}
	
	private void MoveToBlob1() {
		Vector3 hammerPosition = hammer.position;
		hammerPosition.x = blobNPC1.position.x;
		
		HOTween.To(hammer, MOVE_HAMMER_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(MOVE_HAMMER_EASE_TYPE).Delay(MOVE_HAMMER_ANIMATION_DELAY).OnStart(OnStartMoveToBlob).OnComplete(ProcessBlob1));
	}
	
	private void ProcessBlob1() {
		// hammerFoldedPositionY is not refreshed here, so DestroyBlob1 lifts the hammer to the
		// height saved in ProcessBlob0.
		Vector3 hammerPosition = hammer.position;
		hammerPosition.y = -App.SCREEN_HEIGHT_DIV_2 + 0.5f + 2f;
		
		HOTween.To(hammer, HAMMER_FALL_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(HAMMER_FALL_EASE_TYPE).Delay(HAMMER_FALL_ANIMATION_DELAY).OnStart(OnStartProcessBlob).OnComplete(DestroyBlob1));
	}
	
	private void DestroyBlob1() {
		GameObject hammerHit = Instantiate(Resources.Load(Paths.HAMMER_HIT_PREFAB) as GameObject) as GameObject;
		hammerHit.transform.position = new Vector3(hammer.position.x, hammer.position.y - 0.5f, hammerHit.transform.position.z);
		
		splash1.SetActive(true);
		Destroy(blobNPC1.gameObject);
		
		Vector3 hammerPosition = hammer.position;
		hammerPosition.y = hammerFoldedPositionY;
		
		HOTween.To(hammer, HAMMER_FOLD_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(HAMMER_FOLD_EASE_TYPE).Delay(HAMMER_FOLD_ANIMATION_DELAY).OnStart(OnStartFoldingAfterDestroyBlob).OnComplete(MoveToBlob));
		
		MasterAudio.PlaySound("hammerHitSfx");
		MasterAudio.PlaySound("splashIntro0Sfx");
	}
	
	private void MoveToBlob() {
		Vector3 hammerPosition = hammer.position;
		// Targets the player blob's x at the moment this step begins.
		hammerPosition.x = blob.position.x;
		
		HOTween.To(hammer, MOVE_HAMMER_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(MOVE_HAMMER_EASE_TYPE).Delay(MOVE_HAMMER_ANIMATION_DELAY).OnStart(OnStartMoveToBlob).OnComplete(ProcessBlob));
	}
	
	private void ProcessBlob() {
		Vector3 hammerPosition = hammer.position;
		hammerPosition.y = -App.SCREEN_HEIGHT_DIV_2 + 0.5f + 2f;
		
		// The fall chains straight to ShowFrogAfterEscape with no hit effect, splash or fold step.
		HOTween.To(hammer, HAMMER_FALL_ANIMATION_DURATION, new TweenParms().Prop("position", hammerPosition).Ease(HAMMER_FALL_EASE_TYPE).Delay(HAMMER_FALL_ANIMATION_DELAY).OnStart(OnStartProcessBlob).OnComplete(ShowFrogAfterEscape));
		
		// Runs alongside the tween: the push lands at 0.9 s, before the 1 s fall delay ends.
		StartCoroutine(PushBlobToEscape());
	}
	
	private IEnumerator PushBlobToEscape() {
		yield return new WaitForSeconds(BLOB_ESCAPE_DELAY);
		
		// Needs a UnityJellySprite on the blob.
		blob.GetComponent<UnityJellySprite>().AddForce(BLOB_ESCAPE_FORCE);
		
		MasterAudio.PlaySound("jumpSfx");
	}

	
	private void ShowFrogAfterEscape() {
		Vector3 cameraPosition = Camera.main.transform.position;
		cameraPosition.y = frog.transform.position.y - App.SCREEN_HEIGHT_DIV_2 / 2f;
		
		HOTween.To(Camera.main.transform, SHOW_FROG_AFTER_ESCAPE_ANIMATION_DURATION, new TweenParms().Prop("position", cameraPosition).Ease(MOVE_CAMERA_EASE_TYPE).Delay(SHOW_FROG_AFTER_ESCAPE_ANIMATION_DELAY).OnStart(OnStartShowFrogAfterEscape).OnComplete(ShowBlobAfterEscape));
	}
	
	private void OnStartShowFrogAfterEscape() {
		MasterAudio.PlaySound("camera2Sfx");
	}
	
	private void ShowBlobAfterEscape() {
		// The frog switches to its move animation as the exclamation appears.
		frog.Play(Frog.ANIMATIONS.MOVE);
		
		Vector3 cameraPosition = Camera.main.transform.position;
		cameraPosition.y = 0f;
		
		// OnStart destroys the exclamation, so it stays visible for the 2 s delay before this
		// camera move begins.
		HOTween.To(Camera.main.transform, SHOW_BLOB_AFTER_ESCAPE_ANIMATION_DURATION, new TweenParms().Prop("position", cameraPosition).Ease(MOVE_CAMERA_EASE_TYPE).Delay(SHOW_BLOB_AFTER_ESCAPE_ANIMATION_DELAY).OnStart(DestroyExclamation).OnComplete(FinishIntro));
		
		exclamation.gameObject.SetActive(true);
		// Scale starts at zero so the elastic tween below pops it up to full size over 0.5 s.
		exclamation.localScale = Vector3.zero;
		// Placed at the frog's height while keeping its own x and z.
		exclamation.position = new Vector3(exclamation.position.x, frog.transform.position.y,exclamation.position.z);
		
		MasterAudio.PlaySound("exclamationSfx");
		
		HOTween.To(exclamation, EXCLAMATION_ANIMATION_DURATION, new TweenParms().Prop("localScale", Vector3.one).Ease(EXCLAMATION_EASE_TYPE));
	}
	
	private void DestroyExclamation() {
		Destroy(exclamation.gameObject);
	}
	
	private void FinishIntro() {
		// Removes five sound groups; the hammer, fall, jump and exclamation groups that this class
		// also plays stay registered.
		MasterAudio.RemoveSoundGroup(MasterAudio.GrabGroup("camera0Sfx").transform);
		MasterAudio.RemoveSoundGroup(MasterAudio.GrabGroup("camera1Sfx").transform);
		MasterAudio.RemoveSoundGroup(MasterAudio.GrabGroup("camera2Sfx").transform);
		MasterAudio.RemoveSoundGroup(MasterAudio.GrabGroup("splashIntro0Sfx").transform);
		MasterAudio.RemoveSoundGroup(MasterAudio.GrabGroup("splashIntro1Sfx").transform);
	
		// Stops the hammer and removes the BlobNPC added in Start, then starts the game and
		// resumes the music paused in Start.
		hammer.GetComponent<Hammer>().StopFall();
		Destroy(blob.GetComponent<BlobNPC>());
		
		GameScene.instance.StartGame();
		
		MasterAudio.ResumePlaylist();
	}
	
	private void Update() {
		if(saw != null) {
			// Turns the saw by a fixed angle each frame; the null check covers the case where the
			// saw object no longer exists.
			saw.Rotate(Vector3.forward, Hammer.SAW_ANGULAR_SPEED);
		}
		
		// Destroys this object once its y passes a full screen height above the top edge.
		if(transform.position.y > App.SCREEN_HEIGHT_DIV_2 + App.SCREEN_HEIGHT) {
			Destroy(gameObject);
		}
	}
}
