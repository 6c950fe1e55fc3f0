/*
 * Keeps this object alive across scene loads, caps the frame rate at 60 and holds the shared
 * score, depth and screen size in world units.
 */
using UnityEngine;
using Holoville.HOTween;
using DarkTonic.MasterAudio;

public class App : MonoBehaviour {

	private const int TARGET_FRAME_RATE = 60;

	public const int TILES_PER_ROW = 5;
	public static int score;
	public static int depth;

	public static float WORKING_HEIGHT = 960f;// 1080f - 120f;
	/// <summary>
	/// One world unit is a fifth of the screen width, so SCREEN_WIDTH is always 5. For example,
	/// 1280x720 gives 256 pixels per unit and a SCREEN_HEIGHT of 2.8125.
	/// </summary>
	public static float PIXEL_TO_UNITS = Screen.width / 5f;
	public static float SCREEN_WIDTH = Screen.width / PIXEL_TO_UNITS;
	public static float SCREEN_WIDTH_DIV_2 = SCREEN_WIDTH / 2f;
	public static float SCREEN_HEIGHT = Screen.height / PIXEL_TO_UNITS;
	public static float SCREEN_HEIGHT_DIV_2 = SCREEN_HEIGHT / 2f;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = TARGET_FRAME_RATE;
	}
	
}
