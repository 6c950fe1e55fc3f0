/*
 * Plays whole rounds through Run: each test builds a fresh Run, sends host commands or steps
 * frames, then checks scene objects, game state and the lines printed, such as sound, text and log
 * lines. Most tests call StartRound, which clicks play and waits for PLAYING, so they begin after
 * the intro; the first test follows the intro itself. Printed lines are read with Next, which
 * returns only what came since its previous call, so a test calls it to set aside older lines
 * before the step it checks.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class GameTests {

	/// <summary>
	/// Reads the velocity of the first reference point's body in the named object's JellySprite;
	/// pushes, jumps and steering are judged by this one body.
	/// </summary>
	static Vector2 Velocity(string blob) { return Run.Find(blob).GetComponent<JellySprite>().ReferencePoints[0].Body2D.velocity; }

	/// <summary>
	/// Commands for one key press. Input.Hold queues the key as pressed only if it was not already
	/// held, so each Press counts as one new press, and Release only drops it from the held set.
	/// </summary>
	static string[] Press(string key) { return new[] { "hold " + key, "frames 1", "release " + key }; }

	[Fact]
	public void FirstRound_PlaysTheLongIntro_ThenStartsTheGame() {
		using Run run = new Run();
		// Run's constructor sets isFirstGame back to true, so this is a first game and takes the
		// long intro; one frame after the click the state is INTRO and no playlist plays yet.
		run.Do("click container/buttons/playButton", "frames 1");
		Assert.Equal(GameState.INTRO, GameScene.instance.state);
		Assert.False(MasterAudio.PlaylistPlaying);
		Assert.False(Run.Find("intro/splash0").activeInHierarchy);

		// 2000 frames at 60 a second is about 33 s, headroom over the 25 to 27.5 s of game time at
		// which play must begin.
		run.Until(() => GameScene.instance.state == GameState.PLAYING, 2000);
		Assert.InRange(Time.time, 25f, 27.5f);
		// InOrder searches for each expected line from where the previous one was found, so these
		// intro sounds must come in this order, with other lines allowed between them.
		Run.InOrder(run.Next(), "sound camera0Sfx", "sound camera1Sfx", "sound fallSfx", "sound splashIntro1Sfx",
			"sound splashIntro0Sfx", "sound jumpSfx", "sound camera2Sfx", "sound exclamationSfx");
		Assert.Null(Run.Find("intro/blobNPC0"));
		Assert.Null(Run.Find("intro/blobNPC1"));
		Assert.True(Run.Find("intro/splash0").activeInHierarchy && Run.Find("intro/splash1").activeInHierarchy);
		Assert.Null(Run.Find("intro/exclamation"));
		// At the start of play the player's blob is rising and has no BlobNPC script, the camera
		// is back at y 0, and the keyboard instructions are shown, not the touch ones.
		Assert.True(Velocity("blob").y > 0);
		Assert.Null(Run.Find("blob").GetComponent<BlobNPC>());
		Assert.Equal(0f, Camera.main.transform.position.y, 3);
		Assert.True(Run.Find("ui").activeInHierarchy && Run.Find("instructionsKeys").activeInHierarchy);
		Assert.Null(Run.Find("instructionsTouch"));
		Assert.True(MasterAudio.PlaylistPlaying);
	}

	[Fact]
	public void Digging_TheHammerBreaksTiles_RowsScrollUpAndGo_AndTheLevelChanges() {
		using Run run = new Run();
		run.StartRound();
		int firstTiles = GameScene.instance.tiles.Count;
		List<string> lines = new List<string>();

		// Next is drained into lines every frame so nothing is missed, until the change to level 1
		// is logged.
		run.Until(() => { lines.AddRange(run.Next()); return lines.Contains("log ChangeLevel: 1"); }, 3000);
		Run.InOrder(lines.ToArray(), "sound fallSfx", "sound hammerHitSfx", "sound hammerSfx", "sound fallSfx");
		Assert.Contains("sound explosionSfx", lines);
		Assert.NotNull(GameObject.Find("explosionMobile(Clone)"));
		Assert.Contains(GameScene.instance.tiles, tile => tile.destroyed);
		int depth = int.Parse(GameScene.instance.depthText.text);
		Assert.InRange(depth, 75, 90);
		// Each change of a GUIText's text prints a text line, so the value one below the final
		// depth must have been shown on the way.
		Assert.Contains("text depthText " + (depth - 1), lines);
		// About a row a unit came at the bottom, and rows went at the top.
		Assert.All(GameScene.instance.tiles, tile => Assert.True(tile.transform.position.y <= App.SCREEN_HEIGHT_DIV_2 + 1));
		Assert.True(GameScene.instance.tiles.Min(tile => tile.transform.position.y) < -App.SCREEN_HEIGHT_DIV_2);
		// 5 * depth / 10 is integer arithmetic: at depth 80 the count may grow by fewer than 40
		// tiles, fewer than eight rows of five, so rows must also have gone at the top.
		Assert.True(GameScene.instance.tiles.Count < firstTiles + 5 * depth / 10);
	}

	[Fact]
	public void RowFactory_TakesTheRowsPatternFromTheDepth() {
		using Run run = new Run();
		run.StartRound();
		List<Tile> tiles = GameScene.instance.tiles;
		int count = tiles.Count;

		// Each AddRow adds five tiles, so Skip(count) picks out this test's rows; at depth 3 each
		// tile has strength 1 and carries a gem.
		RowFactory.AddRow(3);
		Assert.All(tiles.Skip(count), tile => Assert.True(tile.strength == 1 && tile.collectableType == COLLECTABLE_TYPE.GEM));
		RowFactory.AddRow(79.4f);
		// Assert.All runs at once, before the next AddRow, so Skip(count + 5) covers only the row
		// for depth 79.4.
		Assert.All(tiles.Skip(count + 5), tile => Assert.InRange(tile.strength, 0, 1));
		// 79.5 rounds to 80: the final rows cannot be broken.
		RowFactory.AddRow(79.5f);
		Assert.All(tiles.Skip(count + 10), tile => Assert.Equal(Tile.INFINITE_STRENGTH, tile.strength));
		Assert.Equal(15, tiles.Count - count);
		// Three rows of five make 15, and the last tile's y works out to -3.75.
		Assert.Equal(-1 - 3.75f + 0.5f + 0.5f, tiles.Last().transform.position.y, 3);
	}

	[Fact]
	public void Tile_BreaksOnTheHitThatTakesItsStrengthBelowZero() {
		using Run run = new Run();
		run.StartRound();
		// A tile made with these arguments survives the first hit, tinted red, and breaks on the
		// second.
		Tile tile = GameScene.instance.AddTile(6, 8, 1, 0, 0);
		SpriteRenderer foreground = tile.transform.FindChild("foreground").GetComponent<SpriteRenderer>();

		tile.Damage();
		Assert.False(tile.destroyed);
		Assert.Equal(Color.red, foreground.material.GetColor("_Color"));
		// Next empties the printed lines so the following call holds only what the second hit
		// printed.
		run.Next();
		tile.Damage();
		Assert.True(tile.destroyed);
		Assert.Contains("sound explosionSfx", run.Next());
		run.Do("frames 1");
		Assert.Null(tile.transform.FindChild("foreground"));
		Assert.True(tile.transform.FindChild("background").GetComponent<SpriteRenderer>().enabled);

		// With -1 as its first argument a tile is already destroyed when AddTile returns.
		Assert.True(GameScene.instance.AddTile(-1, 8, 0, 0, 0).destroyed);
	}

	[Fact]
	public void BlobControls_ArrowsPush_UpJumpsAfterATouch_PushingAgainstATileClimbs_AndTheMouseSteers() {
		using Run run = new Run();
		run.StartRound();
		// A tile beside the blob, at its height, mid-screen.
		run.Do("move tiles/tileMobile(Clone) 0 0", "move blob 0.9 0");

		run.Do(Press("RightArrow"));
		Assert.True(Velocity("blob").x > 0);
		Assert.NotNull(Run.Find("instructionsKeys"));
		run.Do("frames 61");
		Assert.Null(Run.Find("instructionsKeys"));

		run.Next();
		// No contact has been reported yet, so Up does not jump; after a touch Up jumps once, and
		// ten frames later, with no new touch, it does nothing.
		run.Do(Press("UpArrow"));
		Assert.DoesNotContain("sound jumpSfx", run.Next());
		run.Do("touch blob tiles/tileMobile(Clone)/background");
		run.Do(Press("UpArrow"));
		Assert.Contains("sound jumpSfx", run.Next());
		run.Do("frames 10");
		run.Do(Press("UpArrow"));
		Assert.DoesNotContain("sound jumpSfx", run.Next());

		JellySprite.ReferencePoint point = Run.Find("blob").GetComponent<JellySprite>().ReferencePoints[0];
		// Pushing left while touching the tile sets the body's gravity scale to -1, so the blob
		// climbs; five frames after release it is back to 2.
		run.Do("move tiles/tileMobile(Clone) 0 0", "hold LeftArrow", "touch blob tiles/tileMobile(Clone)/background", "frames 1");
		Assert.Equal(-1f, point.Body2D.gravityScale);
		run.Do("release LeftArrow", "frames 5");
		Assert.Equal(2f, point.Body2D.gravityScale);

		float x = Velocity("blob").x;
		// On the 640-pixel-wide screen, x 100 lies 220 pixels left of centre and x 600 lies 280
		// right of it, and y 480 is the middle row; holding the button there turns the velocity
		// left, then right.
		run.Do("mouse 100 480", "hold Mouse0", "frames 3");
		Assert.True(Velocity("blob").x < x);
		x = Velocity("blob").x;
		run.Do("mouse 600 480", "frames 3", "release Mouse0");
		Assert.True(Velocity("blob").x > x);

		run.Next();
		// After a new touch, pressing the mouse button also makes the jump sound.
		run.Do("touch blob tiles/tileMobile(Clone)/background", "hold Mouse0", "frames 1", "release Mouse0", "frames 1", "hold Mouse0", "frames 1");
		Assert.Contains("sound jumpSfx", run.Next());
	}

	[Fact]
	public void Collecting_ACoinOrGemNearTheBlob_FliesToTheCornerAndScores() {
		using Run run = new Run();
		run.StartRound();
		GameObject found = null;
		// Waits up to 20000 frames for a collectable within 3 units of mid-height, keeping the
		// last one found; a coin scores 100 and a gem 1000.
		run.Until(() => (found = GameObject.Find("collectable(Clone)")) != null && Mathf.Abs(found.transform.position.y) < 3, 20000);
		Collectable collectable = found.GetComponent<Collectable>();
		string points = collectable.type == COLLECTABLE_TYPE.COIN ? "100" : "1000";
		run.Next();

		Vector3 at = collectable.transform.position;
		run.Do("move blob " + at.x + " " + at.y, "frames 1");
		Assert.True(collectable.collected);
		Assert.Contains(collectable.type == COLLECTABLE_TYPE.COIN ? "sound collectableCoinSfx" : "sound collectableGemSfx", run.Next());
		Assert.NotNull(GameObject.Find("starsMobile(Clone)"));
		// With the blob moved aside, the collected item flies off; once it compares equal to null
		// its last position must be within 0.1 of (-2, 3.45), and the points text then shows its
		// value.
		run.Do("move blob 1.5 -1.25");
		run.Until(() => collectable == null, 120);
		Assert.True(Vector2.Distance(collectable.transform.position, new Vector2(-2, 3.45f)) < 0.1f);
		run.Until(() => GameScene.instance.pointsText.text == points, 300);
		Assert.Contains("sound pointsSfx", run.Next());
	}

	[Fact]
	public void Pause_PStopsTheRound_AndPAgainResumesIt() {
		using Run run = new Run();
		run.StartRound();
		Transform tile = GameScene.instance.tiles.Last().transform;

		// While paused the last tile's y stays exactly the same for 120 frames; after a second P
		// it rises again.
		run.Do(Press("P"));
		Assert.Equal(GameState.PAUSED, GameScene.instance.state);
		float y = tile.position.y;
		run.Do("frames 120");
		Assert.Equal(y, tile.position.y);

		run.Do(Press("P"));
		Assert.Equal(GameState.PLAYING, GameScene.instance.state);
		run.Do("frames 120");
		Assert.True(tile.position.y > y);
	}

	[Fact]
	public void Electricity_KillsTheBlobPastTheLimit_AndTheScoresFollow() {
		using Run run = new Run();
		run.StartRound();
		// y 3.3 is past the electricity limit, so one frame kills the blob, with the electricity
		// effect made as its child.
		run.Do("move blob 0 3.3", "frames 1");
		Assert.Equal(GameState.DEAD, GameScene.instance.state);
		Assert.Contains("sound electricitySfx", run.Next());
		Assert.NotNull(Run.Find("blob/electricityMobile(Clone)"));

		float died = Time.time;
		// The blob goes 0.5 to 0.55 s after death, 30 to 33 frames; the splash appears at the
		// height it died, and the depth shown is copied into App.depth.
		run.Until(() => GameObject.Find("blob") == null, 40);
		Assert.InRange(Time.time - died, 0.5f, 0.55f);
		Assert.Equal(3.3f, GameObject.Find("splashMobile(Clone)").transform.position.y, 3);
		Assert.NotNull(GameObject.Find("light"));
		Assert.NotNull(GameObject.Find("frogWins(Clone)"));
		Assert.Equal(int.Parse(GameScene.instance.depthText.text), App.depth);
		Run.InOrder(run.Next(), "sound splashSfx", "sound gameOverLoseSfx");

		// The scores scene's score text appears 4.5 to 4.6 s after death.
		run.Until(() => GameObject.Find("scoreTF") != null, 300);
		Assert.InRange(Time.time - died, 4.5f, 4.6f);
	}

	[Fact]
	public void Hammer_EndsTheRoundAtOnce_OnlyWhenItFallsOntoTheBlob() {
		using Run run = new Run();
		run.StartRound();
		// A touch on the head while the hammer is not falling leaves the round going; during
		// FALLING the same touch ends it at once, before any frame runs.
		run.Do("touch blob hammer/head", "frames 1");
		Assert.Equal(GameState.PLAYING, GameScene.instance.state);

		run.Until(() => GameScene.instance.hammer.state == HAMMER_STATE.FALLING, 300);
		run.Do("touch blob hammer/head");
		Assert.Equal(GameState.DEAD, GameScene.instance.state);
		run.Do("frames 1");
		Assert.Null(GameObject.Find("blob"));
		Assert.NotNull(GameObject.Find("frogWins(Clone)"));
	}

	[Fact]
	public void Winning_TheHammerStrikesAnUnbreakableRow_ExplodesPartByPart_AndScoresTenThousand() {
		using Run run = new Run();
		run.StartRound();
		// No input is given; play runs, up to 60000 frames, until the hammer reaches a row of
		// infinite-strength tiles.
		run.Until(() => GameScene.instance.state == GameState.WIN, 60000);
		Assert.True(GameScene.instance.tiles.Any(tile => tile.strength == Tile.INFINITE_STRENGTH));
		string[] parts = { "head", "arm0", "arm1", "arm2", "arm3", "arm4", "arm5" };

		// The hammer breaks up in stages: after 70 frames head and saw are gone but arm0 remains;
		// after 110 more every part is gone but the frog; after another 120 the frog is gone,
		// blobWins appears and the score is at least 10000.
		run.Do("frames 70");
		Assert.Null(GameObject.Find("hammer/head"));
		Assert.Null(GameObject.Find("hammer/saw"));
		Assert.NotNull(GameObject.Find("hammer/arm0"));
		run.Do("frames 110");
		Assert.All(parts, part => Assert.Null(GameObject.Find("hammer/" + part)));
		Assert.NotNull(GameObject.Find("hammer/frog"));
		Assert.Null(GameObject.Find("blobWins(Clone)"));
		run.Do("frames 120");
		Assert.Null(GameObject.Find("hammer/frog"));
		Assert.NotNull(GameObject.Find("blobWins(Clone)"));
		Assert.True(App.score >= 10000);
		Assert.Contains("sound gameOverWinSfx", run.Next());
		run.Until(() => GameObject.Find("scoreTF") != null, 300);
	}
}
