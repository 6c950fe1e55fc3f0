// Stand-in for Unity's 2D physics types. No physics runs: they hold the values the scripts set,
// and the host reports contacts.
namespace UnityEngine {

	public class BoxCollider2D : Component {
		public Vector2 size;
		public Vector2 center;
	}

	public class Rigidbody2D : Component {
		public float drag;
		public float gravityScale = 1;
		public Vector2 velocity;
	}

	public class Collision2D {
		public Transform transform;
	}
}
