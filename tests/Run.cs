using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh run of the host: the engine and the game's statics start anew, and what it prints is kept.</summary>
public sealed class Run : IDisposable {
	/// <summary>The game reaches the scores URL through this loopback port; nothing listens unless a test starts the leaderboard.</summary>
	public static readonly int ProxyPort = FreePort();

	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	int read;

	static Run() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ProxyPort); }

	public Run() {
		typeof(GameScene).GetField("isFirstGame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		App.score = App.depth = 0;
		UnityEngine.Random.InitState(7);
		Console.SetOut(output);
		Host.Start();
	}

	public Run Do(params string[] commands) {
		foreach (string command in commands) Host.Run(command);
		return this;
	}

	/// <summary>Runs frames until the condition holds, at most the limit.</summary>
	public void Until(Func<bool> condition, int limit) {
		for (int frames = 0; !condition(); frames++) {
			Assert.True(frames < limit, "not reached in " + limit + " frames");
			Engine.Step();
		}
	}

	/// <summary>The lines printed since the last call.</summary>
	public string[] Next() {
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		string[] fresh = lines.Skip(read).ToArray();
		read = lines.Length;
		return fresh;
	}

	/// <summary>From the title's play button to the moment the round starts.</summary>
	public void StartRound() {
		Do("click container/buttons/playButton");
		Until(() => GameScene.instance.state == GameState.PLAYING, 2000);
	}

	public static GameObject Find(string path) {
		Transform found = Engine.Find(path, true);
		return found == null ? null : found.gameObject;
	}

	public static void InOrder(string[] lines, params string[] expected) {
		int at = 0;
		foreach (string line in expected) {
			at = Array.IndexOf(lines, line, at);
			Assert.True(at >= 0, line + " missing or out of order");
		}
	}

	public void Dispose() { Console.SetOut(console); }

	static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
