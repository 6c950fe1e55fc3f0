/*
 * Builds five-column rows of tiles by calling GameScene.instance.AddTile with foreground and
 * background texture indices, a strength, a position and a collectable type. AddInitialRows lays a
 * fixed opening block and then one dynamic row. AddRow picks a level routine from the rounded
 * progress and a pattern from that value modulo 4, so each level repeats a four-row cycle. Every
 * level routine goes through the private AddTile, which places the row below the opening block and
 * may turn a tile without a collectable into a coin.
 */
using UnityEngine;


public class RowFactory  {

	/// <summary>
	/// Chance of a coin per Random.value roll. Some patterns use it to pick a texture, and AddTile
	/// uses it for tiles created without a collectable, so the two rolls are independent.
	/// </summary>
	private const float COIN_RANDOM_FACTOR = 0.25f;

	// Initial row
	public static void AddInitialRows () {

		// x = -2 + i spreads the columns over -2..2; y = row - App.SCREEN_HEIGHT_DIV_2 +
		// Tile.SIZE_DIV_2 stacks rows one unit apart, from half a tile above
		// -App.SCREEN_HEIGHT_DIV_2.
		for(int i = 0; i < 5; i++) {
			GameScene.instance.AddTile(4, 5, 0, -2f + i, 0f - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2);
		}

		for(int i = 0; i < 5; i++) {
			if(i<3) {
				GameScene.instance.AddTile(1000, 1, 0, -2f + i, 1f - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2, COLLECTABLE_TYPE.COIN);
				
			}else if(i<4) {
				// Tile.InitializeTextures treats a foreground index of -1 as no foreground,
				// leaving only the background; the fourteen rows below use it on every column.
				GameScene.instance.AddTile(-1, 1, 0, -2f + i, 1f - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2);
				
			}else {
				GameScene.instance.AddTile(-1, 2, 0, -2f + i, 1f - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2);
			}
		}

		for(int i = 0; i < 14; i++) {
			for(int j = 0; j < 5; j++) {
				GameScene.instance.AddTile(-1, 0, 0, -2f + j, 2 + i - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2);
			}
		}

		// With progress 0 this adds level 0, pattern 0, one unit below row 0.
		AddRow();
	}

	// Dynamic rows
	public static void AddRow (float totalProgress = 0f) {

		// Fractional part, added to the new row's y; e.g. 9.25 gives offset 0.25, totalProgressInt
		// 9 and row 1, so AddLevel1Row draws pattern 1.
		float offset = totalProgress % 1 ;
		// Rounds rather than truncates: 7.6 gives 8, a level 1 row, while the offset stays 0.6.
		int totalProgressInt = Mathf.RoundToInt(totalProgress);
		int row = totalProgressInt % 4;

		// Levels span eight rounded values each, except level 4, which is split into 32-35 and
		// 36-39; from 80 on every row is a final row.
		if(totalProgressInt < 8) {
			
			AddLevel0Row(row, offset);
			
		}else if(totalProgressInt < 16) {
			
			AddLevel1Row(row, offset);
			
		}else if(totalProgressInt < 24) {	// 16-23

			// 23 is the only pattern-3 value in this band, and 24 is the pattern-0 value that
			// opens the next, so each transition row appears once.
			AddLevel2Row(row, offset, totalProgressInt == 23);
			
		}else if(totalProgressInt < 32) {	// 24-31
		
			AddLevel3Row(row, offset, totalProgressInt == 24);
			
		}else if(totalProgressInt < 36) {
			
			AddLevel4Row_0(row, offset);
			
		}else if(totalProgressInt < 40) {
			
			AddLevel4Row_1(row, offset);
			
		}else if(totalProgressInt < 48) {
			
			AddLevel5Row(row, offset);
			
		}else if(totalProgressInt < 56) {
			
			AddLevel6Row(row, offset);
			
		}else if(totalProgressInt < 64) {
			
			AddLevel7Row(row, offset);
			
		}else if(totalProgressInt < 72) {
			
			AddLevel8Row(row, offset);
			
		}else if(totalProgressInt < 80) {
			
			AddLevel9Row(row, offset);
			
		}else {
			
			AddFinalRow (row, offset);
			
		}
	}

	


	// --------------- LEVEL 0 ---------------

	private static void AddLevel0Row(int row, float offset) {
		if(row == 0) {
			for(int i = 0; i < 5; i++) {
				if(Random.value < COIN_RANDOM_FACTOR) {	
					AddTile(i, offset, 14, 8);
				}else{
					AddTile(i, offset, 6, 8);
				}
				
			}
		}else if(row == 1) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 6, 8);
			}
		}else if(row == 2) {
			for(int i = 0; i < 5; i++) {
				// The centre column always gets its own texture; the others have a 10% gem chance,
				// with different foregrounds left and right of centre.
				if(i != 2) {
					if(Random.value < 0.1f) {
						if(i < 2) {
							AddTile(i, offset, 13, 8, 0, COLLECTABLE_TYPE.GEM);
						}else if(i > 2) {
							AddTile(i, offset, 1002, 8, 0, COLLECTABLE_TYPE.GEM);
						}
					}else {
						AddTile(i, offset, 7, 8);
					}
					
				}else {
					AddTile(i, offset, 3, 8);
				}
			}
		}else {
			for(int i = 0; i < 5; i++) {
				// Strength 1 gem tiles, which Tile.Damage breaks on the second hit.
				AddTile(i, offset, 4, 5, 1, COLLECTABLE_TYPE.GEM);
			}
		}
	}

	// --------------- LEVEL 1 ---------------

	private static void AddLevel1Row(int row, float offset) {
		if(row == 0) {
			for(int i = 0; i < 5; i++) {
				if(Random.value < COIN_RANDOM_FACTOR) {	
					AddTile(i, offset, 14, 8);
				}else{
					AddTile(i, offset, 15, 8);
				}
			}
		}else if(row == 1) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 15, 8);
			}
		}else if(row == 2) {
			for(int i = 0; i < 5; i++) {
				if(Random.value < 0.25f) {
					AddTile(i, offset, 17, 8, 0, COLLECTABLE_TYPE.GEM);
				}else{
					AddTile(i, offset, 16, 8);
				}
			}
		}else {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 4, 5, 1, COLLECTABLE_TYPE.GEM);
			}
		}
	}

	// --------------- LEVEL 2 ---------------

	private static void AddLevel2Row(int row, float offset, bool transition) {

		if(row == 0) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 12, 10);
			}
		}else if(row == 1) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 11, 10);
			}
		}else if(row == 2) {
			for(int i = 0; i < 5; i++) {
				if(Random.value < 0.25f) {
					AddTile(i, offset, 17, 10, 0, COLLECTABLE_TYPE.GEM);
				}else{
					AddTile(i, offset, 9, 10);
				}
			}
		}else {
			for(int i = 0; i < 5; i++) {
				if(transition) {
					AddTile(i, offset, 18, 10, 1, COLLECTABLE_TYPE.GEM);
				}else {
					AddTile(i, offset, 4, 5, 1, COLLECTABLE_TYPE.GEM);
				}
			}
		}

	}
	
	// --------------- LEVEL 3 ---------------

	private static void AddLevel3Row(int row, float offset, bool transition) {

		// Apart from the transition row at progress 24, the pattern index is ignored and every
		// level 3 row is uniform.
		if(row == 0 && transition) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 19, 20);
			}
		}else {
			for(int i = 0; i < 5; i++) {
				if(Random.value < 0.1f) {
					// showVein keeps the overlay object, which Tile.Damage tints instead of the
					// foreground.
					AddTile(i, offset, 20, 20, 1, COLLECTABLE_TYPE.GEM, true);
				}else {
					AddTile(i, offset, 20, 20);
				}
			}
		}
	}

	// --------------- LEVEL 4 ---------------

	private static void AddLevel4Row_0(int row, float offset) {
		if(row == 0) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 30, 32);
			}
		}else if(row == 1) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 31, 32);
			}
		}else if(row == 2) {
			for(int i = 0; i < 5; i++) {
				if(i == 1 || i == 3) {
					AddTile(i, offset, 28, 32, 1, COLLECTABLE_TYPE.GEM);
				}else {
					AddTile(i, offset, 31, 32);
				}
			}
		}else {
			for(int i = 0; i < 5; i++) {
				if(i == 1 || i == 3) {
					// Pattern 3 repeats the gem tiles flipped vertically, through the Tile
					// returned by AddTile.
					AddTile(i, offset, 28, 32, 1, COLLECTABLE_TYPE.GEM).InvertY();
				}else {
					AddTile(i, offset, 29, 32);
				}
			}
		}
	}

	private static void AddLevel4Row_1(int row, float offset) {
		if(row == 0) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 30, 32);
			}
		}else if(row == 1) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 31, 32);
			}
		}else if(row == 2) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 31, 32);
			}
		}else {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 29, 32);
			}
		}
	}

	// --------------- LEVEL 5 ---------------

	private static void AddLevel5Row(int row, float offset) {
		// Integer overload with an exclusive upper bound: one index from 21 to 24, shared by all
		// five tiles of the row.
		int textureIndex = Mathf.RoundToInt(Random.Range(21,25));
		for(int i = 0; i < 5; i++) {
			if(Random.value < 0.1f) {
				AddTile(i, offset, 27, 26, 1, COLLECTABLE_TYPE.GEM);
			}else {
				AddTile(i, offset, textureIndex, 26);
			}
		}
	}

	// --------------- LEVEL 6 ---------------

	private static void AddLevel6Row(int row, float offset) {
		if(row == 2) {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 35, 34, 1, COLLECTABLE_TYPE.GEM);
			}
		}else {
			for(int i = 0; i < 5; i++) {
				AddTile(i, offset, 33, 34);
			}
		}

	}

	// --------------- LEVEL 7 ---------------

	private static void AddLevel7Row(int row, float offset) {
		int textureIndex = Mathf.RoundToInt(Random.Range(39,41));

		for(int i = 0; i < 5; i++) {

			// One roll sets strength, gem and vein together; a tile that misses it has NONE and
			// may still get a coin in AddTile.
			bool triangle = Random.value < 0.1f;
			AddTile(i, offset, textureIndex, 42, triangle ? 1 : 0, triangle ? COLLECTABLE_TYPE.GEM : COLLECTABLE_TYPE.NONE, triangle);

		}
	
	}

	// --------------- LEVEL 8 ---------------

	private static void AddLevel8Row(int row, float offset) {

		for(int i = 0; i < 5; i++) {
			if(Random.value < 0.1f) {
				AddTile(i, offset, 45, 43, 1, COLLECTABLE_TYPE.GEM);
			}else {
				AddTile(i, offset, 44, 43);
			}
			
		}

	}

	// --------------- LEVEL 9 ---------------

	private static void AddLevel9Row(int row, float offset) {

		for(int i = 0; i < 5; i++) {

			bool triangle = Random.value < 0.1f;
			AddTile(i, offset, 37, 38, triangle ? 1 : 0, triangle ? COLLECTABLE_TYPE.GEM : COLLECTABLE_TYPE.NONE, triangle);

		}

	}

	// --------------- FINAL ---------------

	private static void AddFinalRow(int row, float offset) {
		for(int i = 0; i < 5; i++) {
			
			// With Tile.INFINITE_STRENGTH (1000), Tile.Damage needs 1001 hits to break the tile.
			AddTile(i, offset, 36, 38, Tile.INFINITE_STRENGTH, COLLECTABLE_TYPE.GEM);
			
		}
	}



	// --------------- AUX ---------------

	private static Tile AddTile(int columnIndex, float offset, int foregroundTextureIndex, int backgroundTextureIndex, int strength = 0, COLLECTABLE_TYPE type = COLLECTABLE_TYPE.NONE, bool showVein = false) {
		
		// Only tiles requested with NONE can become coins; gems and other explicit types are kept.
		if(type == COLLECTABLE_TYPE.NONE && Random.value < COIN_RANDOM_FACTOR) {
			type = COLLECTABLE_TYPE.COIN;
		}
		
		// y = -1 - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2 + offset puts the row one unit below
		// the opening block's row 0, raised by the fractional progress.
		return GameScene.instance.AddTile(foregroundTextureIndex, backgroundTextureIndex, strength, -2f + columnIndex, -1f - App.SCREEN_HEIGHT_DIV_2 + Tile.SIZE_DIV_2 + offset, type, showVein);
	}

}
