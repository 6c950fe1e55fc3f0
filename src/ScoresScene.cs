/*
 * Runs the results screen. On load it positions UI children by screen height and stores a new best
 * score in PlayerPrefs. A coroutine posts the score to a web service and shows the returned rank
 * with an English ordinal suffix. Update counts the shown score up to App.score with a fading
 * sound and pulses the best-score texts after a new best. The play button loads the "game" scene.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

using System.IO;
using System.Collections;

public class ScoresScene : MonoBehaviour {

	private const float LOGO_POSITION_FACTOR = 6f;
	private const float BUTTON_POSITION_FACTOR = 1.24f;

	private const float BLOB_POSITION_FACTOR = 1.24f;

	// ************* Container ************* 

	public GameObject containerGO;

	// ************* UI ************* 
	
	private GUIText scoreTF, depthTF, rankTF, bestLabelTF, bestTF;
	
	// ************* Data ************* 
	
	private int bestScore, rank = -1;
	private bool isBestScore;
	private WWW request;
	
	private float displayedPoints;



	// ************* Singleton ************* 
	
	public static ScoresScene instance;

	private void Awake () {

		// Singleton
		
		instance = this;

		// Google analytics

		if(GoogleAnalytics.instance!=null) GoogleAnalytics.instance.LogScreen("ScoresScene");

		// Initialize
		
		InitializeCamera();
		// The UI must be found first: InitializeScoreData writes rankTF, and InitializeTexts
		// writes bestTF using the bestScore that InitializeScoreData sets.
		InitializeUI();
		InitializeScoreData();
		InitializeTexts();
		
	}

	private void Start () {

		InitializeAudio();
	}

	private void InitializeAudio () {

		if(PlayerPrefs.GetInt("audioMuted") == 1) {
			
			MasterAudio.MixerMuted = true;
			MasterAudio.PlaylistsMuted = true;
			
		}

	}

	private void InitializeScoreData () {

	
		// PlayerPrefs.GetInt gives 0 for a missing key, so a first positive score is a new best;
		// equalling the stored best does not count.
		bestScore = PlayerPrefs.GetInt("bestScore");
		
		if(App.score > bestScore) {
			
			PlayerPrefs.SetInt("bestScore", App.score);
			this.bestScore = App.score;
			
			isBestScore = true;

		}else {

			isBestScore = false;

		}
		
		rankTF.text = string.Empty;

		// The rank arrives later; until then, or if the request fails, rankTF stays empty and rank
		// stays -1, which is also what the share handlers receive.
		StartCoroutine(SendScore());

	}

	public IEnumerator SendScore() {
		
		WWWForm form = new WWWForm();
		
		string uuid = Utils.GetUUID();
		// Without a device id nothing is sent and no rank is shown.
		if(string.IsNullOrEmpty(uuid)) {
			yield break;
		}
		
		form.AddField("uuid", Utils.GetMD5HashString(uuid));
		form.AddField("score", App.score.ToString());
		
		request = new WWW("http://www.scores.example/BlobAndFrog/scores.php", form);
		yield return request;
		
		if(string.IsNullOrEmpty(request.error)) {
			
			string result = request.text;
			int intResult;
			
			if(int.TryParse(result,out intResult)) {
				
				// The reply is shifted up by one; e.g. "21" gives rank 22, whose last digit is 2
				// and tens digit (22 % 100 / 10) is 2, so the switch shows 22ND.
				rank = intResult + 1;
				
				// 11, 12 and 13 show as 11TH, 12TH and 13TH; 21 shows 21ST.
				if(rank > 3 && (rank % 10 == 0 || rank % 10 > 3 || rank % 100 / 10 == 1)) {
					rankTF.text = rank + "TH";
				}else {
					switch(rank % 10) {
					case 1:
						rankTF.text = rank + "ST";
						break;
					case 2:
						rankTF.text = rank + "ND";
						break;
					case 3:
						rankTF.text = rank + "RD";
						break;
					}
				}
			}
		}
		
	}
	
	private void InitializeCamera () {
		
		// Half the screen height in pixels over App.PIXEL_TO_UNITS; e.g. 960 px with a factor of
		// 100 gives 4.8, so each world unit spans 100 pixels.
		Camera.main.orthographicSize = Screen.height/2f * 1 / App.PIXEL_TO_UNITS;
		
	}
	
	private void InitializeUI () {

		containerGO = GameObject.Find("container");

		// Placing the container at App.SCREEN_HEIGHT_DIV_2 makes the negative local y values below
		// measure down from that height.
		containerGO.transform.position = new Vector3(containerGO.transform.position.x, App.SCREEN_HEIGHT_DIV_2, containerGO.transform.position.z);

		
		scoreTF = GameObject.Find("scoreTF").GetComponent<GUIText>();
		depthTF = GameObject.Find("depthTF").GetComponent<GUIText>();
		rankTF = GameObject.Find("rankTF").GetComponent<GUIText>();
		
		bestLabelTF = GameObject.Find("bestLabelTF").GetComponent<GUIText>();
		bestTF = GameObject.Find("bestTF").GetComponent<GUIText>();
		
		
		GameObject.Find("container/buttons/playButton").GetComponent<UIButton>().OnUp += OnPlayButton;
		GameObject.Find("container/buttons/facebookButton").GetComponent<UIButton>().OnUp += OnFacebookButton;
		GameObject.Find("container/buttons/twitterButton").GetComponent<UIButton>().OnUp += OnTwitterButton;
		
		Transform logo = GameObject.Find("container/logo").transform;
		// The logo goes one sixth of App.SCREEN_HEIGHT down; the buttons and both blobs go to
		// App.SCREEN_HEIGHT / 1.24, about 81% down.
		logo.localPosition = new Vector3(logo.localPosition.x, -App.SCREEN_HEIGHT / LOGO_POSITION_FACTOR, logo.localPosition.z);
		
		Transform scoresBackground = GameObject.Find("container/scoresBackground").transform;
		scoresBackground.localPosition = new Vector3(scoresBackground.localPosition.x, -App.SCREEN_HEIGHT_DIV_2, scoresBackground.localPosition.z);
		// Scales the background by real screen height over App.WORKING_HEIGHT, then by a further
		// 5% in width and 20% in height.
		scoresBackground.localScale = new Vector3(scoresBackground.localScale.x, scoresBackground.localScale.y * Screen.height/App.WORKING_HEIGHT, scoresBackground.localScale.z);
		scoresBackground.localScale = new Vector3(scoresBackground.localScale.x * 1.05f, scoresBackground.localScale.y * 1.2f, scoresBackground.localScale.z);
		
		Transform buttons = GameObject.Find("container/buttons").transform;
		buttons.localPosition = new Vector3(buttons.localPosition.x, -App.SCREEN_HEIGHT / BUTTON_POSITION_FACTOR, buttons.localPosition.z);
		
		Transform blobNPC0 = GameObject.Find("container/blobNPC0").transform;
		blobNPC0.localPosition = new Vector3(blobNPC0.localPosition.x, -App.SCREEN_HEIGHT / BLOB_POSITION_FACTOR, blobNPC0.localPosition.z);
		
		Transform blobNPC1 = GameObject.Find("container/blobNPC1").transform;
		blobNPC1.localPosition = new Vector3(blobNPC1.localPosition.x, -App.SCREEN_HEIGHT / BLOB_POSITION_FACTOR, blobNPC1.localPosition.z);
		
		Transform sfxCredits = GameObject.Find("sfxCredits").transform;
		Vector3 sfxPosition = sfxCredits.position;
		sfxPosition.y = -App.SCREEN_HEIGHT_DIV_2 + .1F;
		sfxCredits.position = sfxPosition;

		GameObject.Find("container/buttons/facebookButton").SetActive(false);	// En el futuro redes sociales
		GameObject.Find("container/buttons/twitterButton").SetActive(false);    // En el futuro redes sociales
		
		
	}

	private void OnPlayButton () {

		Destroy();
		MasterAudio.PlaySound("buttonSfx");

		Application.LoadLevel("game");

	}
	
	private void OnFacebookButton () {

		MasterAudio.PlaySound("buttonSfx");

		Utils.PostFacebookAfterGame(App.score, App.depth, rank, isBestScore);
	}

	
	private void OnTwitterButton () {
		
		MasterAudio.PlaySound("buttonSfx");
		
		Utils.PostTwitterAfterGame(App.score, App.depth, rank, isBestScore);
	}
	
	private void InitializeTexts () {
		
		depthTF.text = App.depth.ToString();
		bestTF.text = bestScore.ToString();
	}
	
	private void InitializeRatePopup () {

		int gameCount = PlayerPrefs.GetInt("gameCount");
		if(((gameCount % 3) == 0) && (PlayerPrefs.GetInt("isRated") == 0)) {
			
			IOSRateUsPopUp rua = IOSRateUsPopUp.Create();
			rua.addEventListener("complete", OnRatePopUpClose);
			
		}
		
		PlayerPrefs.SetInt("gameCount", gameCount + 1);


	}
	
	private void OnRatePopUpClose (CEvent e) {
		
		(e.dispatcher as IOSRateUsPopUp).removeEventListener("complete", OnRatePopUpClose);
		
		IOSDialogResult result = (IOSDialogResult) (int) e.data;
		if(result != IOSDialogResult.REMIND) {
			
			PlayerPrefs.SetInt("isRated", 1);
		}
	}
	
	// ************* Update ************* 
	
	// Animación de puntos y sonido de puntos en update
	private bool fadingScoreSound;

	private void Update () {
		
		if(displayedPoints < App.score) {
			// Closes a twentieth of the gap per frame; from 0 toward 1000 the display reads 50,
			// 98, 143, and the snap below 0.1 ends the approach.
			displayedPoints += (App.score - displayedPoints)/20;
			
			if(App.score - displayedPoints < .1f) {	// Ajuste fino forzado
				displayedPoints = App.score;
			}
			
			scoreTF.text = Mathf.Round(displayedPoints) + string.Empty;

			// Plays on every counting frame. When the gap first drops below 10, the group fades to
			// silence over 1 second, once per scene, because fadingScoreSound is never cleared.
			MasterAudio.PlaySound("pointsSfx");

			if(App.score - displayedPoints < 10 && !fadingScoreSound) {
				fadingScoreSound = true;
				MasterAudio.FadeSoundGroupToVolume("pointsSfx", 0, 1);
			}

		}else {

			// Also runs on every frame after counting ends, and from the start when App.score is 0
			// or less.
			MasterAudio.StopAllOfSound("pointsSfx");

		}
		
		if(isBestScore) {
			// Blue follows sin(Time.time * 10), one cycle about every 0.63 s, peaking at (1,1,1)
			// and passing (1,1,0) at each zero crossing.
			bestLabelTF.material.SetColor("_Color", new Color(1, 1, Mathf.Sin(Time.time * 10)));		// Animación color del best score
			bestTF.material.SetColor("_Color", new Color(1, 1, Mathf.Sin(Time.time * 10)));
		}
	}
	
	private void Destroy () {

	}
}
