/*
 * Sets up the title scene: it sizes the camera to the screen, lays out the UI, places the side
 * walls and caches the three family blobs. The button handlers toggle and store audio muting, load
 * the game level or open store pages. After ten seconds Update spawns the ship once and tells each
 * blob, and ShipLeft passes the departure on to she and kid.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MainScene : MonoBehaviour {
	private const float LOGO_POSITION_FACTOR = 3.5f;
	private const float CLOUDS_POSITION_FACTOR = 2.15f;
	private const float BUTTONS_POSITION_FACTOR = 1.65f;
	private const float TIME_BEFORE_SHIP_APPEARS = 10f;
	
	public GameObject containerGO;
	public GameObject volumeOnButtonGO;
	public GameObject volumeOffButtonGO;

	/// <summary>
	/// Set in Start so other objects can reach the running scene, for example to call ShipLeft.
	/// </summary>
	public static MainScene instance;
	
	private MainBlobNPC he;
	private MainBlobNPC she;
	private MainBlobNPC kid;
	private GameObject ship;
	
	private bool shipAppeared;
	private float startingTime;
	
	private void Start() {
		instance = this;
		
		InitializeCamera();
		InitializeUI();
		InitializeColliders();
		InitializeBlobs();
		
		startingTime = Time.time;
	}
	
	private void InitializeCamera() {
		// Half the screen height in pixels divided by PIXEL_TO_UNITS: a screen 960 px tall at 100
		// gives orthographicSize 4.8.
		Camera.main.orthographicSize = Screen.height / 2f * 1f / App.PIXEL_TO_UNITS;
	}
	
	private void InitializeUI() {
		// Looks the container up by name, replacing any inspector value, and pins it to the top
		// screen edge.
		containerGO = GameObject.Find("container");
		containerGO.transform.position = new Vector3(containerGO.transform.position.x, App.SCREEN_HEIGHT_DIV_2, containerGO.transform.position.z);
		
		volumeOnButtonGO.GetComponent<UIButton>().OnUp += OnVolumeOnButton;
		volumeOffButtonGO.GetComponent<UIButton>().OnUp += OnVolumeOffButton;
		
		// A missing key reads as 0, so audio starts unmuted and only volumeOffButtonGO stays
		// visible; 1 mutes the mixer and the playlists.
		if(PlayerPrefs.GetInt("audioMuted") == 0) {
			volumeOnButtonGO.SetActive(false);
		} else {
			volumeOffButtonGO.SetActive(false);
			MasterAudio.MixerMuted = true;
			MasterAudio.PlaylistsMuted = true;
		}
		
		GameObject.Find("container/buttons/playButton").GetComponent<UIButton>().OnUp += OnPlayButton;
		
		Transform logoTransform = GameObject.Find("container/logo").transform;
		// Offsets run down from the container on the top edge: with SCREEN_HEIGHT = 10 the logo
		// sits at -2.86, the clouds 2.15 above it at -0.71 and the buttons at -6.06.
		logoTransform.localPosition = new Vector3(logoTransform.localPosition.x, -App.SCREEN_HEIGHT / LOGO_POSITION_FACTOR, logoTransform.localPosition.z);

		Transform cloudsTransform = GameObject.Find("container/clouds").transform;
		cloudsTransform.localPosition = new Vector3(cloudsTransform.localPosition.x, logoTransform.localPosition.y + CLOUDS_POSITION_FACTOR, cloudsTransform.localPosition.z);
		
		Transform buttonsTransform = GameObject.Find("container/buttons").transform;
		buttonsTransform.localPosition = new Vector3(buttonsTransform.localPosition.x, -App.SCREEN_HEIGHT / BUTTONS_POSITION_FACTOR, buttonsTransform.localPosition.z);
		
		Transform groundTransform = GameObject.Find("container/ground").transform;
		groundTransform.position = new Vector3(groundTransform.position.x, -App.SCREEN_HEIGHT_DIV_2, groundTransform.position.z);

		GameObject.Find("container/buttons/facebookButton").SetActive(false);
		GameObject.Find("container/buttons/twitterButton").SetActive(false);
		
		GameObject.Find("container/buttons/appStoreButton").GetComponent<UIButton>().OnDown += OnAppStoreButton;
		GameObject.Find("container/buttons/googlePlayButton").GetComponent<UIButton>().OnDown += OnGooglePlayButton;
	}
	
	private void OnVolumeOnButton() {
		// Stores the choice so that InitializeUI restores it on the next launch.
		PlayerPrefs.SetInt("audioMuted", 0);
		volumeOnButtonGO.SetActive(false);
		volumeOffButtonGO.SetActive(true);
		
		MasterAudio.MixerMuted = false;
		MasterAudio.PlaylistsMuted = false;
	}
	
	private void OnVolumeOffButton() {
		PlayerPrefs.SetInt("audioMuted", 1);
		volumeOnButtonGO.SetActive(true);
		volumeOffButtonGO.SetActive(false);
		
		MasterAudio.MixerMuted = true;
		MasterAudio.PlaylistsMuted = true;
	}
	
	private void OnPlayButton() {
		// Unsubscribes the handlers before the level load replaces this scene.
		Destroy();
		
		MasterAudio.PlaySound("buttonSfx");
		
		Application.LoadLevel("game");
	}
	
	private void OnFacebookButton() {
		MasterAudio.PlaySound("buttonSfx");
		
		Utils.PostFacebookBeforeGame();
	}
	
	private void OnTwitterButton() {
		MasterAudio.PlaySound("buttonSfx");
		
		Utils.PostTwitterBeforeGame();
	}
	
	private void OnAppStoreButton() {
		Application.OpenURL("https://itunes.apple.com/us/app/example-game/id000000000");
	}
	
	private void OnGooglePlayButton() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}
	
	private void InitializeColliders() {
		// Needs at least two BoxCollider2D on the colliders object; each becomes a 1 by 15 wall
		// centered half a unit outside the right or left edge, so its inner face lines up with the
		// screen edge.
		BoxCollider2D[] colliders = GameObject.Find("colliders").GetComponents<BoxCollider2D>();
		colliders[0].size = new Vector2(1f, 15f);
		colliders[1].size = new Vector2(1f, 15f);
		
		colliders[0].center = new Vector2(App.SCREEN_WIDTH_DIV_2 + 0.5f, 0f);
		colliders[1].center = new Vector2(-App.SCREEN_WIDTH_DIV_2 - 0.5f, 0f);
	}
	
	private void InitializeBlobs() {
		he = GameObject.Find("container/ground/heBlobNPC").GetComponent<MainBlobNPC>();
		she = GameObject.Find("container/ground/sheBlobNPC").GetComponent<MainBlobNPC>();
		kid = GameObject.Find("container/ground/kidBlobNPC").GetComponent<MainBlobNPC>();
	}
	
	private void Update() {
		if(!shipAppeared && Time.time - startingTime > TIME_BEFORE_SHIP_APPEARS) {
			shipAppeared = true;
			// shipAppeared makes this run once, and the name is set before the blobs are told
			// because ShipAppears finds the ship by that name.
			ship = Instantiate(Resources.Load(Paths.FROG_SHIP_PREFAB) as GameObject) as GameObject;
			ship.name = "frogShip";
			
			he.ShipAppears();
			she.ShipAppears();
			kid.ShipAppears();
		}
	}
	
	public void ShipLeft() {
		// Clears the ship and he references; only she and kid receive ShipLeft.
		ship = null;
		he = null;
		she.ShipLeft();
		kid.ShipLeft();
	}
	
	private void Destroy() {
		GameObject.Find("container/buttons/playButton").GetComponent<UIButton>().OnUp -= OnPlayButton;
		GameObject.Find("container/buttons/appStoreButton").GetComponent<UIButton>().OnDown -= OnAppStoreButton;
		GameObject.Find("container/buttons/googlePlayButton").GetComponent<UIButton>().OnDown -= OnGooglePlayButton;
	}
}
