// The host: does what the Unity player does. It registers the three scenes and the prefabs, loads
// the first scene and runs the commands it reads from standard input until the input ends.
using System;
using System.Globalization;
using UnityEngine;

public static class Host {

	public static void Main() {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (ArgumentException e) {
				Console.Error.WriteLine(e.Message);
			}
		}
	}

	public static void Start() {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadFirstLevel("main");
	}

	/// <summary>frames N · hold KEY · release KEY · mouse X Y · click PATH · move PATH X Y · touch PATH OTHER · print PATH</summary>
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
		case "frames":
			for (int i = int.Parse(words[1]); i > 0; i--) Engine.Step();
			break;
		case "hold":
			Input.Hold(Enum.Parse<KeyCode>(words[1]));
			break;
		case "release":
			Input.Release(Enum.Parse<KeyCode>(words[1]));
			break;
		case "mouse":
			Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
			break;
		case "click":
			// Only what is shown can be clicked.
			GameObject button = GameObject.Find(words[1]);
			if (button == null) throw new ArgumentException("nothing shown at " + words[1]);
			Engine.SendMessage(button, "OnMouseDown");
			Engine.Step();
			Engine.SendMessage(button, "OnMouseUp");
			Engine.Step();
			break;
		case "move":
			Transform moved = Object(words[1]).transform;
			moved.position = new Vector3(Number(words[2]), Number(words[3]), moved.position.z);
			break;
		case "touch":
			Collision2D contact = new Collision2D { transform = Object(words[2]).transform };
			Engine.SendMessage(Object(words[1]), "OnJellyCollisionEnter2D", new JellySprite.JellyCollision2D { Collision2D = contact });
			break;
		case "print":
			GameObject shown = Object(words[1]);
			GUIText text = shown.GetComponent<GUIText>();
			Console.WriteLine("print " + words[1] + (shown.activeInHierarchy ? " active " : " inactive ") + shown.transform.position + " " + shown.transform.localScale + (text == null ? "" : " " + text.text));
			break;
		default:
			throw new ArgumentException("unknown command: " + line);
		}
	}

	static GameObject Object(string path) {
		Transform found = Engine.Find(path, true);
		if (found == null) throw new ArgumentException("no object " + path);
		return found.gameObject;
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
}
