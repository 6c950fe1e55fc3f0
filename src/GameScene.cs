/*
 * Runs one round of the game: it sets up the camera, screen-edge colliders, electricity bounds and
 * intro, then drives the frame loop through a GameState machine. Each frame while playing or dead,
 * the hammer steps first; its fall damages the tiles under it, and tiles only scroll upward when
 * the hammer is not falling. The blob is checked against the electricity limits, and collectables
 * drift up to be caught. EndGame and GameOver close the round and load the scores scene after a
 * delay. Other scripts reach the scene through the static instance, which Awake sets.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PAUSED is only entered and left with the P key, and in that state Update skips all stepping and
/// UI.
/// </summary>
public enum GameState { INTRO, PLAYING, PAUSED, DEAD, WIN }

public class GameScene : MonoBehaviour
{
	// COLLECTED ANIMATION //
	private const float COLLECTED_ANIMATION_FACTOR = 10;
	private const float COLLECTED_POSITION_THRESHOLD = 0.1f;
	/// <summary>
	/// Screen point near the top-left corner that collected items fly toward before their points
	/// are added.
	/// </summary>
	private static Vector2 COLLECTED_POSITION = new Vector2(-App.SCREEN_WIDTH_DIV_2 + 0.5f, App.SCREEN_HEIGHT_DIV_2 - 0.3f);

	// GAMEPLAY //
	public const float INITIAL_SPEED = 0.35f;
	private const float COLLECTABLE_SPEED_FACTOR = 2;

	private const int COIN_POINTS = 100;
	private const int GEM_POINTS = 1000;
	private const int WIN_POINTS = 10000;

	// SCENE INSTANCES //
	public Transform electricityTop;
	public Transform electricityBottom;
	public GameObject blobGO;
	public GameObject hammerGO;
	public GameObject tilesGO;
	public GameObject introGO;
	public GameObject uiGO;
	public GameObject instructionsTouchGO;
	public GameObject instructionsKeysGO;

	// UI //
	public GUIText pointsText;
	public GUIText depthText;

	// REFERENCES
	public static GameScene instance;
	public GameState state;
	public Blob blob;
	public Hammer hammer;
	public List<Tile> tiles = new List<Tile>();
	private List<Tile> damagedTiles = new List<Tile>();
	private List<Collectable> collectables = new List<Collectable>();
	private GameObject instructionsGO;
	private Transform splash;

	// TMP VARIABLES //
	private float speed = INITIAL_SPEED;
	private float totalProgress = 0;
	private float progress = 0;
	private int points = 0;
	private float displayedPoints;
	/// <summary>
	/// Static, so Hammer and other scripts read it; InitializeElectricity sets it to half a unit
	/// inside the top and bottom screen edges.
	/// </summary>
	public static float ELECTRICITY_LIMIT = 3f;
	/// <summary>
	/// Static fields outlive scene reloads, so only the first GameScene since launch passes true to
	/// the intro.
	/// </summary>
	private static bool isFirstGame = true;


	/// <summary>
	/// Awake sets the static instance before any Start runs, so other components can use
	/// GameScene.instance in their own Start.
	/// </summary>
	void Awake()
	{
		instance = this;

		if (GoogleAnalytics.instance != null)
		{
			GoogleAnalytics.instance.LogScreen("GameScene");
		}

		InitializeCamera();
		InitializeUI();
		InitializeColliders();
		InitializeElectricity();
		InitializeIntro();
	}
	
	/// <summary>
	/// Called from Start, after every Awake, and only ever mutes: a stored value of 1 mutes mixer
	/// and playlists, and any other value leaves the audio state unchanged.
	/// </summary>
	void InitializeAudio()
	{
		int audioMuted = PlayerPrefs.GetInt("audioMuted");
		if (audioMuted == 1)
		{
			MasterAudio.MixerMuted = true;
			MasterAudio.PlaylistsMuted = true;
		}
	}

	/// <summary>
	/// Makes one world unit equal PIXEL_TO_UNITS screen pixels; for example a 640 px high screen at
	/// 32 pixels per unit gives an orthographic size of 10.
	/// </summary>
	void InitializeCamera()
	{
		Camera.main.orthographicSize = (Screen.height / 2f) * (1f / App.PIXEL_TO_UNITS);
	}
	
	void InitializeUI()
	{
		// The keyboard instructions are always used and the touch version is destroyed.
		instructionsGO = instructionsKeysGO;
		Destroy(instructionsTouchGO);

		uiGO.transform.position = new Vector3(uiGO.transform.position.x, uiGO.transform.position.y - 0.01f, uiGO.transform.position.z);
	}

	/// <summary>
	/// Expects the "colliders" object to carry at least four BoxCollider2D components, ordered top,
	/// bottom, right, left; each becomes a one-unit-thick wall just outside that screen edge.
	/// </summary>
	void InitializeColliders()
	{
		BoxCollider2D[] boxes = GameObject.Find("colliders").GetComponents<BoxCollider2D>();
		boxes[0].size = new Vector2(15, 1);
		boxes[1].size = new Vector2(15, 1);
		boxes[2].size = new Vector2(1, 15);
		boxes[3].size = new Vector2(1, 15);
		boxes[0].center = new Vector2(0, App.SCREEN_HEIGHT_DIV_2 + 0.5f);
		boxes[1].center = new Vector2(0, -App.SCREEN_HEIGHT_DIV_2 - 0.5f);
		boxes[2].center = new Vector2(App.SCREEN_WIDTH_DIV_2 + 0.5f, 0);
		boxes[3].center = new Vector2(-App.SCREEN_WIDTH_DIV_2 - 0.5f, 0);
	}

	void InitializeElectricity()
	{
		ELECTRICITY_LIMIT = App.SCREEN_HEIGHT_DIV_2 - 0.5f;
		// The electricity sprites sit 0.6 units beyond the limit, so the blob dies slightly before
		// it reaches them.
		electricityTop.position = new Vector3(0, ELECTRICITY_LIMIT + 0.6f, electricityTop.position.z);
		electricityBottom.position = new Vector3(0, -ELECTRICITY_LIMIT - 0.6f, electricityBottom.position.z);
	}

	void InitializeIntro()
	{
		// Rows must exist before the intro is built and before the first UpdateTiles adds more.
		RowFactory.AddInitialRows();

		Intro intro = GameObject.Find("intro").AddComponent<Intro>();
		intro.Initialize(isFirstGame);
		isFirstGame = false;
	}

	void Start()
	{
		blob = blobGO.GetComponent<Blob>();
		hammer = hammerGO.GetComponent<Hammer>();
		InitializeAudio();
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			if (state == GameState.PLAYING)
			{
				state = GameState.PAUSED;
			}
			else if (state == GameState.PAUSED)
			{
				state = GameState.PLAYING;
			}
		}


		// After death, the hammer, tiles and collectables keep moving, but the blob is no longer
		// stepped.
		if (state == GameState.PLAYING || state == GameState.DEAD)
		{
			UpdateHammer();

			// Tiles are frozen while the hammer falls, so the collision test in UpdateHammer sees
			// a still layout.
			if (hammer.state != HAMMER_STATE.FALLING)
			{
				UpdateTiles();
			}

			if (state == GameState.PLAYING)
			{	
				UpdateBlob();
			}
	
			UpdateCollectables();
		}

		if (state == GameState.PLAYING || state == GameState.DEAD || state == GameState.WIN)
		{
			UpdateUI();
		}
	}

	/// <summary>
	/// While falling, finds every live tile that overlaps the hammer head horizontally and reaches
	/// above its bottom edge. The topmost overlapping tile with strength stops the fall: it is
	/// damaged or, if its strength is infinite, wins the game. Overlapping tiles above that stop
	/// height are then broken, with an explosion and any collectable they hold.
	/// </summary>
	void UpdateHammer()
	{
		hammer.Step();
		
		if (hammer.state == HAMMER_STATE.FALLING)
		{
			// Keeps damagedTiles from the last hit until a new overlap is found this frame.
			bool tilesDamageAreSet = false;
			
			float hammerLeftX = hammer.transform.position.x - Hammer.HEAD_WIDTH_DIV_2;
			float hammerRightX = hammer.transform.position.x + Hammer.HEAD_WIDTH_DIV_2;
			float hammerBottomY = hammer.transform.position.y - Hammer.HEAD_HEIGHT_DIV_2;
			
			float maxTYPosition = float.NegativeInfinity;

			int numTiles = tiles.Count;
			for (int i = 0; i < numTiles; i++)
			{
				Tile tile = tiles[i];
				if (!tile.destroyed)
				{	
					float tileLeftX = tile.transform.position.x - 0.5f;
					float tileRightX = tile.transform.position.x + 0.5f;
					float tileProjectionY = tile.transform.position.y;
	
					// Strict bounds: a tile counts when either of its edges lies inside the head
					// span. With the head at x 0.3, spanning -0.2 to 0.8, a tile at x 0 (right
					// edge 0.5) and a tile at x 1 (left edge 0.5) both overlap.
					if ((tileLeftX > hammerLeftX && tileLeftX < hammerRightX) || (tileRightX > hammerLeftX && tileRightX < hammerRightX))
					{
						if (tile.transform.position.y + 0.5f > hammerBottomY)
						{
							// Tiles with strength above zero raise maxTYPosition, so it ends at
							// the y of the highest solid tile hit; tiles with zero strength only
							// go into damagedTiles.
							if (tile.strength > 0 && tileProjectionY >= maxTYPosition)
							{
								maxTYPosition = tileProjectionY;
								
								if (tile.strength != Tile.INFINITE_STRENGTH)
								{
									tile.Damage();
								}
								else
								{
									EndGame(0, true);
								}
							}
							
							if (!tilesDamageAreSet)
							{
								damagedTiles.Clear();
								tilesDamageAreSet = true;
							}
							
							damagedTiles.Add(tile);
						}
					}
				}
			}
			
			// If any solid tile was hit, the hammer bounces back at once instead of reaching the
			// bottom.
			if (maxTYPosition > float.NegativeInfinity)
			{
				hammer.StopFall();
			}
			
			if (tilesDamageAreSet)
			{
				numTiles = damagedTiles.Count;
				for (int i = 0; i < numTiles; i++)
				{
					Tile tile = damagedTiles[i];
					// Only tiles above the stop height break; when no solid tile was hit,
					// maxTYPosition stays negative infinity and every overlapping tile breaks.
					if (tile.transform.position.y > maxTYPosition)
					{
						tile.Damage();
						
						// explosion
						GameObject explosionIns = Instantiate(Resources.Load(Paths.EXPLOSION_PREFAB) as GameObject) as GameObject;
						explosionIns.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y, explosionIns.transform.position.z);
						
						if (tile.collectableType != COLLECTABLE_TYPE.NONE)
						{
							SpawnCollectable(tile.collectableType, tile.transform.position);
						}
					}
				}
			}
		}
	}

	void UpdateTiles()
	{
		// Every scrolling object moves by this same amount, so tiles, intro and splash stay in
		// step.
		float deltaSpeed = Time.deltaTime * speed;
		
		// update tiles
		int count = tiles.Count;
		// Reverse loop, so removing a tile does not skip the next one.
		for (int i = count - 1; i >= 0; i--)
		{
			Tile tile = tiles[i];
			tile.Step(deltaSpeed);
			// Tiles scroll upward and are dropped one unit past the top edge.
			if (tile.transform.position.y > App.SCREEN_HEIGHT_DIV_2 + 1)
			{
				tiles.Remove(tile);
				Destroy(tile.gameObject);
			}
		}
		
		// update progress
		totalProgress += deltaSpeed;
		progress += deltaSpeed;
		// One new row per unit scrolled; at speed 0.35 that is about one row every 2.9 seconds.
		// totalProgress keeps growing and drives hammer difficulty and depth.
		if (progress > 1)
		{
			RowFactory.AddRow(totalProgress);
			hammer.ChangeLevel(totalProgress);
			progress = 0;
		}
		
		// update intro
		if (introGO != null)
		{
			introGO.transform.Translate(0, deltaSpeed, 0, Space.World);
		}
		
		// update splash
		if (splash != null)
		{
			splash.Translate(0, deltaSpeed, 0, Space.World);
		}
	}

	void UpdateBlob()
	{
		blob.Step();
		
		float yPos = blob.transform.position.y;
		// Leaving the band between the two electricity limits, above or below, kills the blob
		// after a half-second delay.
		if (yPos > ELECTRICITY_LIMIT || yPos < -ELECTRICITY_LIMIT)
		{
			// electricity
			GameObject electricityIns = Instantiate(Resources.Load(Paths.ELECTRICITY_PREFAB) as GameObject) as GameObject;
			electricityIns.transform.parent = blob.transform;
			electricityIns.transform.localPosition = Vector3.zero;

			// sound
			MasterAudio.PlaySound("electricitySfx");
			
			EndGame(0.5f, false);
		}
	}

	void UpdateCollectables()
	{
		// Collectables rise at twice the tile speed and are dropped a quarter unit past the top
		// edge.
		float limitY = App.SCREEN_HEIGHT_DIV_2 + 0.25f;
		int count = collectables.Count;
		for (int i = count - 1; i >= 0; i--)
		{
			Collectable collectable = collectables[i];
			
			// normal state
			if (!collectable.collected)
			{
				collectable.Step(Time.deltaTime * speed * COLLECTABLE_SPEED_FACTOR);
				
				if (collectable.transform.position.y > limitY)
				{
					collectables.Remove(collectable);
					Destroy(collectable.gameObject);
				}
				else if (state == GameState.PLAYING && Vector2.Distance(collectable.transform.position, blob.transform.position) < 0.5f)
				{
					Vector3 pos = collectable.transform.position;
					
					// stars
					GameObject starsIns = Instantiate(Resources.Load(Paths.STARS_PREFAB) as GameObject) as GameObject;
					pos.z = starsIns.transform.position.z;
					starsIns.transform.position = pos;
					
					// sound
					if (collectable.type == COLLECTABLE_TYPE.COIN)
					{
						MasterAudio.PlaySound("collectableCoinSfx");
					}
					else if (collectable.type == COLLECTABLE_TYPE.GEM)
					{
						MasterAudio.PlaySound("collectableGemSfx");
					}
					
					collectable.collected = true;
				}
			}
			// collected state
			else
			{
				// Each frame covers a tenth of the remaining gap to the corner, so the motion
				// slows as the item nears it.
				Transform xform = collectable.transform;
				Vector3 pos = xform.position;
				pos.x += (COLLECTED_POSITION.x - pos.x) / COLLECTED_ANIMATION_FACTOR;
				pos.y += (COLLECTED_POSITION.y - pos.y) / COLLECTED_ANIMATION_FACTOR;
				xform.position = pos;

				// Points are added only on arrival, within 0.1 units, not at the moment of
				// catching.
				if (Vector2.Distance(pos, COLLECTED_POSITION) < COLLECTED_POSITION_THRESHOLD)
				{
					collectables.Remove(collectable);
					Destroy(collectable.gameObject);

					if (collectable.type == COLLECTABLE_TYPE.COIN)
					{
						IncrementPoints(COIN_POINTS);
					}
					else if (collectable.type == COLLECTABLE_TYPE.GEM)
					{
						IncrementPoints(GEM_POINTS);
					}
				}
			}
		}
	}

	/// <summary>
	/// The shown score eases up by a twentieth of the gap per frame and snaps once the gap is under
	/// 0.1; from 0 toward 100 it shows 5, then 10 (9.75 rounded). The tick sound plays while it
	/// counts and stops once it catches up.
	/// </summary>
	void UpdateUI()
	{
		if (displayedPoints < points)
		{
			displayedPoints += (points - displayedPoints) / 20;
			if (points - displayedPoints < 0.1f)
			{
				displayedPoints = points;
			}
			pointsText.text = Mathf.Round(displayedPoints).ToString();
			
			MasterAudio.PlaySound("pointsSfx");
		}
		else
		{
			MasterAudio.StopAllOfSound("pointsSfx");
		}
		
		// Depth is ten times the distance scrolled, floored; 2.37 units shows 23.
		depthText.text = Mathf.FloorToInt(totalProgress * 10).ToString();
	}
	
	public void StartGame()
	{
		state = GameState.PLAYING;
		uiGO.SetActive(true);
		instructionsGO.SetActive(true);
	}
	
	/// <summary>
	/// Only the first call has any effect: once DEAD or WIN is set, later calls do nothing. A loss
	/// removes the blob now or after the delay, and a win starts the hammer's death sequence, which
	/// calls GameOver later.
	/// </summary>
	public void EndGame(float delay, bool win)
	{
		if (state != GameState.DEAD && state != GameState.WIN)
		{
			if (!win)
			{
				state = GameState.DEAD;
				
				if (delay > 0)
				{
					StartCoroutine(DelayedBlobDestroy(delay));
				}
				else
				{
					DestroyBlob();
				}
			}
			else
			{
				state = GameState.WIN;
				DestroyHammer();
			}
		}
	}
	
	public void ChangeSpeed(float speed)
	{
		this.speed = speed;
	}
	
	public void DestroyInstructions()
	{
		StartCoroutine(InternalDestroyInstructions());
	}
	
	IEnumerator InternalDestroyInstructions()
	{
		yield return new WaitForSeconds(1);
		Destroy(instructionsGO);
		instructionsGO = null;
	}
	
	IEnumerator DelayedBlobDestroy(float delay)
	{
		yield return new WaitForSeconds(delay);	
		DestroyBlob();
	}
	
	/// <summary>
	/// The light child is moved to the blob's parent and centred so it stays in the scene after the
	/// blob is destroyed. Destroy takes effect at the end of the frame, so the blob's position is
	/// still readable when the splash is placed.
	/// </summary>
	void DestroyBlob()
	{
		Transform light = blob.transform.Find("light").transform;
		light.parent = blob.transform.parent;
		light.position = new Vector3(0, 0, light.position.z);
		Destroy(blob.gameObject);

		GameObject splashIns = Instantiate(Resources.Load(Paths.SPLASH_PREFAB) as GameObject) as GameObject;
		splash = splashIns.transform;
		splash.position = new Vector3(blob.transform.position.x, blob.transform.position.y, splashIns.transform.position.z);
		
		GameOver(false);
	}
	
	void DestroyHammer()
	{
		hammer.Die();
	}
	
	public void IncreaseWinPoints()
	{
		points += WIN_POINTS;
	}
	
	/// <summary>
	/// Stores score and depth in App for the scores scene, which loads four seconds later.
	/// </summary>
	public void GameOver(bool win)
	{
		App.score = points;
		App.depth = Mathf.FloorToInt(totalProgress * 10);
		
		Instantiate(Resources.Load(win ? Paths.BLOB_WINS_PREFAB : Paths.FROG_WINS_PREFAB) as GameObject);

		MasterAudio.StopPlaylist();
		MasterAudio.PlaySound(win ? "gameOverWinSfx" : "gameOverLoseSfx");
		
		StartCoroutine(SwitchToScoresScene());
	}
	
	/// <summary>
	/// Every tile made here is parented under tilesGO and added to tiles, which UpdateHammer,
	/// UpdateTiles and Hammer's targeting read.
	/// </summary>
	public Tile AddTile(int foregroundTextureIndex, int backgroundTextureIndex, int strength, float posX, float posY, COLLECTABLE_TYPE type = COLLECTABLE_TYPE.NONE, bool showVein = false)
	{
		GameObject tileIns = Instantiate(Resources.Load(Paths.TILE_PREFAB) as GameObject) as GameObject;
		tileIns.transform.parent = tilesGO.transform;
		Tile tile = tileIns.GetComponent<Tile>();
		tile.Initialize(foregroundTextureIndex, backgroundTextureIndex, strength, new Vector2(posX, posY), type, showVein);
		tiles.Add(tile);
		
		return tile;
	}
	
	private void SpawnCollectable(COLLECTABLE_TYPE type, Vector3 position)
	{
		GameObject collectableIns = Instantiate(Resources.Load(Paths.COLLECTABLE_PREFAB) as GameObject) as GameObject;
		collectableIns.transform.position = new Vector3(position.x, position.y, collectableIns.transform.position.z);
		Collectable collectable = collectableIns.GetComponent<Collectable>();
		collectable.Initialize(type);
		
		collectables.Add(collectable);
	}
	
	private void IncrementPoints(int increment)
	{
		points += increment;
	}
	
	IEnumerator SwitchToScoresScene()
	{
		yield return new WaitForSeconds(4);
		Destroy();
		Application.LoadLevel("scores");
	}
	
	void Destroy()
	{
	}
}
