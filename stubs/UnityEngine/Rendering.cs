// Stand-in for Unity's Camera, Texture2D, Sprite, SpriteRenderer, Material and GUIText. Nothing is
// drawn: art is blank, and a GUIText whose text changes writes a `text` line.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float orthographicSize = 5;

		/// <summary>The first camera of the active objects.</summary>
		public static Camera main { get { return Engine.FindComponent<Camera>(); } }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			return new Vector3(
				transform.position.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				transform.position.y + (position.y - Screen.height / 2f) * unitsPerPixel,
				position.z);
		}
	}

	public class Texture2D : Object {
	}

	public class Sprite : Object {
		internal Vector2 size;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit) };
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color color) ? color : Color.white; }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public void SetTexture(string propertyName, Texture2D texture) { textures[propertyName] = texture; }
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool enabled = true;
		Material ownMaterial;

		/// <summary>Each renderer has a material of its own, made when first asked for.</summary>
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

		public Bounds bounds { get { return new Bounds { size = sprite == null ? Vector3.zero : (Vector3)sprite.size }; } }

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class GUIText : Behaviour {
		string shown = "";
		Material ownMaterial;

		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

		public string text {
			get { return shown; }
			set {
				if (value != shown) Console.WriteLine("text " + gameObject.name + " " + value);
				shown = value;
			}
		}
	}
}
