/*
 * Checks the scores scene. ShowScores writes a score and depth into App, loads the scores level
 * and runs one frame, after which the tests read the scene's GUIText objects by name. The score
 * counts up, the best score is stored in PlayerPrefs and flashes only when beaten, and the rank
 * comes from a POST that Leaderboard answers on the proxy port Run sets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DarkTonic.MasterAudio;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class ScoresTests {

	static GUIText Text(string name) { return GameObject.Find(name).GetComponent<GUIText>(); }

	/// <summary>
	/// These App fields are what the scores scene reads; a level load takes effect at the end of a
	/// frame, hence the one frame run here.
	/// </summary>
	static void ShowScores(Run run, int score, int depth) {
		App.score = score;
		App.depth = depth;
		Application.LoadLevel("scores");
		run.Do("frames 1");
	}

	[Fact]
	public void Score_CountsUp_ShowsDepthAndBest_AndOnlyABeatenBestIsStoredAndFlashes() {
		using Run run = new Run();
		// A stored best of 500 is beaten by 1234, so bestTF shows the new best at once and
		// PlayerPrefs holds it.
		PlayerPrefs.SetInt("bestScore", 500);
		ShowScores(run, 1234, 56);
		Assert.Equal("56", Text("depthTF").text);
		Assert.Equal("1234", Text("bestTF").text);
		Assert.Equal(1234, PlayerPrefs.GetInt("bestScore"));

		run.Until(() => Text("scoreTF").text == "1234", 600);
		string[] lines = run.Next();
		Assert.Contains("sound pointsSfx", lines);
		// Each text change prints a line, so more than 20 scoreTF lines mean the score climbed in
		// steps.
		Assert.True(lines.Count(line => line.StartsWith("text scoreTF")) > 20);
		run.Do("frames 60");
		Assert.Equal(0f, MasterAudio.GrabGroup("pointsSfx").volume);
		HashSet<float> blues = new HashSet<float>();
		// More than five distinct blue values over ten frames shows the beaten best's colour
		// changing frame by frame.
		for (int i = 0; i < 10; i++) {
			run.Do("frames 1");
			blues.Add(Text("bestTF").material.GetColor("_Color").b);
		}
		Assert.True(blues.Count > 5);

		ShowScores(run, 100, 3);
		Assert.Equal("1234", Text("bestTF").text);
		Assert.Equal(1234, PlayerPrefs.GetInt("bestScore"));
		run.Do("frames 60");
		// GetColor gives white for a colour never set, so this holds whether the colour was reset
		// or never touched: an unbeaten best does not flash.
		Assert.Equal(Color.white, Text("bestTF").material.GetColor("_Color"));
	}

	[Fact]
	public void Rank_ComesFromTheLeaderboard_AndStaysEmptyWithNoServer() {
		using Run run = new Run();
		ShowScores(run, 2500, 30);
		run.Do("frames 120");
		// With nothing listening on the proxy port rankTF stays empty, yet a uuid is stored; its
		// MD5 hex string has 32 characters.
		Assert.Equal("", Text("rankTF").text);
		Assert.Equal(32, Utils.GetMD5HashString(PlayerPrefs.GetString("uuid")).Length);

		WebApplication leaderboard = Leaderboard.Build(new[] { "--urls", "http://127.0.0.1:" + Run.ProxyPort });
		leaderboard.StartAsync().Wait();
		try {
			ShowScores(run, 2500, 30);
			run.Until(() => Text("rankTF").text != "", 300);
			// Only this device's 2500 is on the board, so no id is higher: place 0, shown as 1ST.
			Assert.Equal("1ST", Text("rankTF").text);

			using HttpClient client = new HttpClient();
			foreach (int score in new[] { 2600, 3000, 4000, 100 }) {
				FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "uuid", "other" + score }, { "score", score.ToString() } });
				client.PostAsync("http://127.0.0.1:" + Run.ProxyPort + "/", form).Wait();
			}
			// This device's best, 2500, stands; three ids are above it.
			ShowScores(run, 200, 2);
			run.Until(() => Text("rankTF").text != "", 300);
			// Zero-based place 3 is shown as 4TH.
			Assert.Equal("4TH", Text("rankTF").text);
		} finally {
			// Stopping in finally frees the proxy port, which every Run shares, even when an
			// assertion fails.
			leaderboard.StopAsync().Wait();
		}
	}

	[Fact]
	public void PlayAgain_LoadsTheGame_WhichPlaysTheShortIntro() {
		using Run run = new Run();
		run.StartRound();
		run.Do("move blob 0 -3.5");
		run.Until(() => GameObject.Find("scoreTF") != null, 400);
		run.Next();

		run.Do("click container/buttons/playButton");
		// Run resets the first-game flag only when built, so this second game takes the short
		// intro: 6 to 6.6 s, without the first camera sound.
		Run.InOrder(run.Next(), "sound buttonSfx", "level game");
		float started = Time.time;
		run.Until(() => GameScene.instance.state == GameState.PLAYING, 600);
		Assert.InRange(Time.time - started, 6f, 6.6f);
		string[] lines = run.Next();
		Assert.DoesNotContain("sound camera0Sfx", lines);
		Run.InOrder(lines, "sound jumpSfx", "sound fallSfx", "sound camera2Sfx", "sound exclamationSfx");
	}

	[Fact]
	public void Sharing_PostsTheMessages_AndTheScenesShareButtonsStayHidden() {
		using Run run = new Run();
		ShowScores(run, 10, 1);
		Assert.False(Run.Find("container/buttons/facebookButton").activeInHierarchy);
		Assert.False(Run.Find("container/buttons/twitterButton").activeInHierarchy);
		run.Next();

		// Each call prints one post line; the third argument is the world rank, written as 2nd or
		// 11th, or left out when it is -1.
		Utils.PostFacebookBeforeGame();
		Utils.PostTwitterBeforeGame();
		Utils.PostFacebookAfterGame(1234, 56, 2, true);
		Utils.PostTwitterAfterGame(10, 5, -1, false);
		Utils.PostTwitterAfterGame(10, 5, 11, false);
		string[] posts = run.Next();
		Assert.Equal(5, posts.Length);
		Assert.StartsWith("post facebook Playing ", posts[0]);
		Assert.StartsWith("post twitter Playing ", posts[1]);
		Assert.StartsWith("post facebook New personal record on ", posts[2]);
		Assert.Contains(", made 1234 points. 2nd position in world rank. :: https://", posts[2]);
		Assert.StartsWith("post twitter Made 10 points on ", posts[3]);
		Assert.DoesNotContain("position", posts[3]);
		Assert.Contains(". 11th position in world rank. :: ", posts[4]);
	}
}
