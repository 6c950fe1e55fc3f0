/*
 * Holds Resources folder paths for prefabs, which are passed to Resources.Load when objects are
 * instantiated.
 */
using UnityEngine;

public class Paths {
	public const string COLLECTABLE_PREFAB = "Prefabs/collectable";
	public const string FROG_WINS_PREFAB = "Prefabs/frogWins";
	public const string BLOB_WINS_PREFAB = "Prefabs/blobWins";
	public const string SPLASH_PREFAB = "Prefabs/splashMobile";
	/// <summary>
	/// MainScene spawns this ship for the blobs to watch.
	/// </summary>
	public const string FROG_SHIP_PREFAB = "Prefabs/frogShipMobile";
	public const string TILE_PREFAB = "Prefabs/tileMobile";
	public const string ELECTRICITY_PREFAB = "Prefabs/electricityMobile";
	public const string EXPLOSION_PREFAB = "Prefabs/explosionMobile";
	public const string HAMMER_HIT_PREFAB = "Prefabs/hammerHitMobile";
	public const string STARS_PREFAB = "Prefabs/starsMobile";
}
