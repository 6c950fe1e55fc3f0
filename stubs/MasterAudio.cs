// Stand-in for the MasterAudio plug-in (DarkTonic.MasterAudio). Nothing is heard: a sound started
// while the mixer is not muted writes a `sound` line. It keeps the mute flags, the playlist's
// state and volume, and the sound groups, each made on first use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio {

	public class MasterAudioGroup {
		public readonly Transform transform = new Transform();
		internal Fade fade = new Fade(1);

		public float volume { get { return fade.Value; } }
	}

	/// <summary>A volume that moves in a straight line to its target over a time.</summary>
	internal struct Fade {
		float from, to, start, length;

		public Fade(float value) { from = to = value; start = length = 0; }

		public float Value { get { return Time.time >= start + length ? to : from + (to - from) * (Time.time - start) / length; } }

		public Fade To(float target, float time) { return new Fade { from = Value, to = target, start = Time.time, length = time }; }
	}

	public class MasterAudio {
		static readonly Dictionary<string, MasterAudioGroup> groups = new Dictionary<string, MasterAudioGroup>();
		static Fade playlistFade = new Fade(1);

		public static bool MixerMuted;
		public static bool PlaylistsMuted;
		public static bool PlaylistPlaying { get; private set; } = true;

		public static float PlaylistVolume { get { return playlistFade.Value; } }

		public static void PlaySound(string sType) {
			GrabGroup(sType);
			if (!MixerMuted) Console.WriteLine("sound " + sType);
		}

		/// <summary>Nothing is heard, so nothing goes on sounding: only the group is made.</summary>
		public static void StopAllOfSound(string sType) { GrabGroup(sType); }

		public static MasterAudioGroup GrabGroup(string sType) {
			if (!groups.ContainsKey(sType)) groups[sType] = new MasterAudioGroup();
			return groups[sType];
		}

		public static void RemoveSoundGroup(Transform groupTransform) {
			foreach (string name in groups.Keys.Where(name => groups[name].transform == groupTransform).ToList()) groups.Remove(name);
		}

		public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime) {
			MasterAudioGroup group = GrabGroup(sType);
			group.fade = group.fade.To(newVolume, fadeTime);
		}

		public static void FadePlaylistToVolume(float targetVolume, float fadeTime) { playlistFade = playlistFade.To(targetVolume, fadeTime); }

		public static void PausePlaylist() { PlaylistPlaying = false; }

		public static void ResumePlaylist() { PlaylistPlaying = true; }

		public static void StopPlaylist() { PlaylistPlaying = false; }

		internal static void Reset() {
			groups.Clear();
			playlistFade = new Fade(1);
			MixerMuted = PlaylistsMuted = false;
			PlaylistPlaying = true;
		}
	}
}
