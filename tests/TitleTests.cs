/*
 * Checks the title scene a fresh Run starts in: its layout on the 640 x 960 screen, the sound
 * toggle and its stored setting, the store and play buttons, and the idle scene where three blobs
 * jump and a ship comes at ten seconds. Frames run through host commands or, where every frame
 * must be sampled, through Engine.Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class TitleTests {

	[Fact]
	public void Layout_PlacesTheTitleFromTheScreenSize_HidesTheShareButtons_AndKeepsApp() {
		using Run run = new Run();
		run.Do("frames 1");

		// A half-height of 3.75 makes the 960-pixel screen 7.5 units tall, 1/128 unit a pixel; the
		// container sits at the top edge and the ground at the bottom, with the logo at -7.5 / 3.5
		// ≈ -2.14 and the buttons at -7.5 / 1.65 ≈ -4.55 below the container.
		Assert.Equal(3.75f, Camera.main.orthographicSize, 3);
		Assert.Equal(3.75f, Run.Find("container").transform.position.y, 3);
		Assert.Equal(-7.5f / 3.5f, Run.Find("container/logo").transform.localPosition.y, 3);
		Assert.Equal(-7.5f / 3.5f + 2.15f, Run.Find("container/clouds").transform.localPosition.y, 3);
		Assert.Equal(-7.5f / 1.65f, Run.Find("container/buttons").transform.localPosition.y, 3);
		Assert.Equal(-3.75f, Run.Find("container/ground").transform.position.y, 3);
		BoxCollider2D[] walls = Run.Find("colliders").GetComponents<BoxCollider2D>();
		// The screen is 640 / 128 = 5 units wide, so walls at x 3 and -3 lie half a unit beyond
		// its edges.
		Assert.Equal(3f, walls[0].center.x, 3);
		Assert.Equal(-3f, walls[1].center.x, 3);
		Assert.False(Run.Find("container/buttons/facebookButton").activeInHierarchy);
		Assert.False(Run.Find("container/buttons/twitterButton").activeInHierarchy);

		// The play click leaves app in place while the title's container goes, so app outlives the
		// level change.
		run.Do("click container/buttons/playButton");
		Assert.NotNull(GameObject.Find("app"));
		Assert.Null(GameObject.Find("container"));
	}

	[Fact]
	public void SoundToggle_MutesAndUnmutes_AndAGameLoadedWhileMutedStaysSilent() {
		using Run run = new Run();
		run.Do("frames 5");
		Assert.False(Run.Find("volumeOnButton").activeInHierarchy);

		// Muting stores 1 under audioMuted, mutes mixer and playlists, and swaps which volume
		// button shows.
		run.Do("click volumeOffButton");
		Assert.Equal(1, PlayerPrefs.GetInt("audioMuted"));
		Assert.True(MasterAudio.MixerMuted && MasterAudio.PlaylistsMuted);
		Assert.True(Run.Find("volumeOnButton").activeInHierarchy);
		Assert.False(Run.Find("volumeOffButton").activeInHierarchy);
		// The blobs' first jumps come after 3 s.
		run.Do("frames 240");
		// 240 frames is four seconds, past the first jumps, yet no sound line is printed.
		Assert.DoesNotContain(run.Next(), line => line.StartsWith("sound"));

		// Unmuting stores 0, and within 300 frames a jump is heard.
		run.Do("click volumeOnButton", "frames 300");
		Assert.Equal(0, PlayerPrefs.GetInt("audioMuted"));
		Assert.False(MasterAudio.MixerMuted || MasterAudio.PlaylistsMuted);
		Assert.False(Run.Find("volumeOnButton").activeInHierarchy);
		Assert.Contains("sound jumpSfx", run.Next());

		// Muted again before play, the loaded game stays silent for 600 frames, so the setting
		// carries into it.
		run.Do("click volumeOffButton", "click container/buttons/playButton", "frames 600");
		string[] lines = run.Next();
		Assert.Contains("level game", lines);
		Assert.DoesNotContain(lines, line => line.StartsWith("sound"));
	}

	[Fact]
	public void StoreButtons_OpenTheirUrls() {
		using Run run = new Run();
		run.Do("frames 1", "click container/buttons/appStoreButton", "click container/buttons/googlePlayButton");

		string[] urls = run.Next().Where(line => line.StartsWith("url ")).ToArray();
		// Application.OpenURL prints a url line, so the two clicks give two lines in click order.
		Assert.Equal(2, urls.Length);
		Assert.StartsWith("url https://itunes.apple.com/", urls[0]);
		Assert.StartsWith("url https://play.google.com/", urls[1]);
	}

	[Fact]
	public void PlayButton_PlaysItsSoundAndLoadsTheGame() {
		using Run run = new Run();
		run.Do("frames 1", "click container/buttons/playButton");

		Run.InOrder(run.Next(), "sound buttonSfx", "level game");
		Assert.NotNull(GameObject.Find("hammer"));
	}

	[Fact]
	public void Ship_ComesAfterTenSeconds_TakesHim_Leaves_AndTheBlobsStopJumping() {
		using Run run = new Run();
		JellySprite he = Run.Find("container/ground/heBlobNPC").GetComponent<JellySprite>();
		// 595 frames is just under ten seconds: a jump has been heard and he is rising, but no
		// ship yet; ten frames later it has come.
		run.Do("frames 595");
		Assert.Contains("sound jumpSfx", run.Next());
		Assert.True(he.ReferencePoints[0].Body2D.velocity.y > 0);
		Assert.Null(GameObject.Find("frogShip"));

		run.Do("frames 10");
		Assert.NotNull(GameObject.Find("frogShip"));
		Assert.Contains("sound spaceShipInSfx", run.Next());
		// The ship comes in at the top right: every pupil turns to it.
		run.Do("frames 1");
		// One frame after the ship arrives each pupil sits above and right of its blob's centre.
		foreach (string name in new[] { "heBlobNPC", "sheBlobNPC", "kidBlobNPC" }) {
			Vector3 pupil = Run.Find("container/ground/" + name + "/pupil").transform.localPosition;
			Assert.True(pupil.x > 0 && pupil.y > 0, name);
		}

		// He is taken before the ship leaves; after it has gone, 600 more frames bring the leaving
		// sound but no jumps, and she remains.
		run.Until(() => GameObject.Find("container/ground/heBlobNPC") == null, 600);
		Assert.NotNull(GameObject.Find("frogShip"));
		run.Until(() => GameObject.Find("frogShip") == null, 600);
		run.Do("frames 600");
		string[] lines = run.Next();
		Assert.Contains("sound spaceShipOutSfx", lines);
		Assert.DoesNotContain("sound jumpSfx", lines);
		Assert.NotNull(GameObject.Find("container/ground/sheBlobNPC"));
	}

	[Fact]
	public void Kid_TurnsFromOneParentToTheOther() {
		using Run run = new Run();
		Transform pupil = Run.Find("container/ground/kidBlobNPC/pupil").transform;
		HashSet<int> sides = new HashSet<int>();
		// Engine.Step runs one frame at a time so the pupil's side is sampled every frame;
		// Math.Sign gives -1, 0 or 1, and both -1 and 1 must occur.
		for (int i = 0; i < 595; i++) {
			Engine.Step();
			sides.Add(Math.Sign(pupil.localPosition.x));
		}
		Assert.Contains(-1, sides);
		Assert.Contains(1, sides);
	}
}
