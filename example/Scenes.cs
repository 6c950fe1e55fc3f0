// The three scenes and the prefabs, as the scripts look them up by name. Art is blank.
using UnityEngine;

public static class Scenes {

	public static void Register() {
		Engine.Levels["main"] = Title;
		Engine.Levels["game"] = Game;
		Engine.Levels["scores"] = Scores;

		Engine.Prefab(Paths.FROG_SHIP_PREFAB, FrogShip);
		Engine.Prefab(Paths.TILE_PREFAB, Tile);
		Engine.Prefab(Paths.COLLECTABLE_PREFAB, () => Sprite("collectable").AddComponent<Collectable>().gameObject);
		Engine.Prefab(Paths.SPLASH_PREFAB, () => Make("splashMobile").AddComponent<Splash>().gameObject);
		Engine.Prefab(Paths.EXPLOSION_PREFAB, () => Make("explosionMobile"));
		Engine.Prefab(Paths.HAMMER_HIT_PREFAB, () => Make("hammerHitMobile"));
		Engine.Prefab(Paths.STARS_PREFAB, () => Make("starsMobile"));
		Engine.Prefab(Paths.ELECTRICITY_PREFAB, () => Make("electricityMobile"));
		Engine.Prefab(Paths.FROG_WINS_PREFAB, () => Make("frogWins"));
		Engine.Prefab(Paths.BLOB_WINS_PREFAB, () => Make("blobWins"));
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject made = new GameObject(name);
		if (parent != null) made.transform.parent = parent.transform;
		made.transform.localPosition = new Vector3(x, y, 0);
		return made;
	}

	static GameObject Sprite(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject made = Make(name, parent, x, y);
		made.AddComponent<SpriteRenderer>();
		return made;
	}

	static void Camera() { Make("camera").AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10); }

	static GameObject Button(string name, GameObject parent = null) {
		GameObject button = Make(name, parent);
		button.AddComponent<UIButton>();
		return button;
	}

	static GameObject Blob<T>(string name, GameObject parent, float x, float y) where T : Component, new() {
		GameObject blob = Make(name, parent, x, y);
		blob.AddComponent<T>();
		Make("eye", blob).transform.localScale = new Vector3(0.6f, 0.6f, 1);
		Make("pupil", blob);
		return blob;
	}

	static void Colliders(int count) {
		GameObject colliders = Make("colliders");
		for (int i = 0; i < count; i++) colliders.AddComponent<BoxCollider2D>();
	}

	static GUIText Text(string name, GameObject parent = null) { return Make(name, parent).AddComponent<GUIText>(); }

	static void Title() {
		Camera();
		Make("app").AddComponent<App>();
		GameObject container = Make("container");
		Make("logo", container);
		Make("clouds", container);
		GameObject buttons = Make("buttons", container);
		foreach (string name in new[] { "playButton", "facebookButton", "twitterButton", "appStoreButton", "googlePlayButton" }) Button(name, buttons);
		GameObject ground = Make("ground", container);
		// The kid stands between its parents and looks at one of them.
		float x = -1.5f;
		foreach (string name in new[] { "heBlobNPC", "kidBlobNPC", "sheBlobNPC" }) {
			Blob<UnityJellySprite>(name, ground, x, 0.5f).AddComponent<MainBlobNPC>();
			x += 1.5f;
		}
		GameObject volumeOn = Button("volumeOnButton");
		GameObject volumeOff = Button("volumeOffButton");
		Colliders(2);
		MainScene scene = Make("mainScene").AddComponent<MainScene>();
		scene.containerGO = container;
		scene.volumeOnButtonGO = volumeOn;
		scene.volumeOffButtonGO = volumeOff;
	}

	static GameObject FrogShip() {
		GameObject ship = Make("frogShipMobile");
		ship.AddComponent<FrogShip>();
		Sprite("frogShipInternal", ship).GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(new Texture2D(), new Rect(0, 0, 256, 128), new Vector2(0.5f, 0.5f), 128);
		return ship;
	}

	static GameObject Tile() {
		GameObject tile = Make("tileMobile");
		tile.AddComponent<Tile>();
		Sprite("foreground", tile);
		Sprite("background", tile);
		Sprite("overlay", tile);
		return tile;
	}

	static void Game() {
		Camera();
		Colliders(4);
		GameScene scene = Make("gameScene").AddComponent<GameScene>();
		scene.electricityTop = Make("electricityTop").transform;
		scene.electricityBottom = Make("electricityBottom").transform;

		scene.blobGO = Blob<Blob>("blob", null, 1.5f, -1.25f);
		scene.blobGO.AddComponent<UnityJellySprite>();
		Make("light", scene.blobGO);

		scene.hammerGO = Make("hammer", null, 0, App.SCREEN_HEIGHT_DIV_2 - Hammer.HEAD_HEIGHT_DIV_2);
		scene.hammerGO.AddComponent<Hammer>();
		Make("saw", scene.hammerGO, 0, -0.5f);
		Sprite("frog", scene.hammerGO, 0, 2).AddComponent<Frog>();
		Make("chairBackground", scene.hammerGO, 0, 2);
		Make("chairForeground", scene.hammerGO, 0, 2);
		Make("head", scene.hammerGO);
		for (int i = 0; i < 6; i++) Make("arm" + i, scene.hammerGO, 0, 0.5f + i * 0.25f);

		scene.tilesGO = Make("tiles");
		// Intro.Start lifts the intro by its own height above half the screen, so from 0 the
		// blobs stand at -1.25 beside the blob.
		scene.introGO = Make("intro");
		Make("blobNPC0", scene.introGO, -1.5f, 2.5f);
		Make("blobNPC1", scene.introGO, -0.5f, 2.5f);
		Make("splash0", scene.introGO, -1.5f, 2.5f);
		Make("splash1", scene.introGO, -0.5f, 2.5f);
		Make("exclamation", scene.introGO, 1.5f, 2.5f);

		scene.uiGO = Make("ui");
		scene.pointsText = Text("pointsText", scene.uiGO);
		scene.depthText = Text("depthText", scene.uiGO);
		scene.uiGO.SetActive(false);
		scene.instructionsTouchGO = Make("instructionsTouch");
		scene.instructionsKeysGO = Make("instructionsKeys");
		scene.instructionsTouchGO.SetActive(false);
		scene.instructionsKeysGO.SetActive(false);
	}

	static void Scores() {
		Camera();
		GameObject container = Make("container");
		Make("logo", container);
		Make("scoresBackground", container);
		GameObject buttons = Make("buttons", container);
		foreach (string name in new[] { "playButton", "facebookButton", "twitterButton" }) Button(name, buttons);
		for (int i = 0; i < 2; i++) {
			GameObject blob = Blob<ScoresBlobNPC>("blobNPC" + i, container, i == 0 ? -1.5f : 1.5f, 0);
			Make("wingL", blob);
			Make("wingR", blob);
		}
		foreach (string name in new[] { "scoreTF", "depthTF", "rankTF", "bestLabelTF", "bestTF" }) Text(name);
		Make("sfxCredits");
		Make("scoresScene").AddComponent<ScoresScene>();
	}
}
