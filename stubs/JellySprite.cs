// Stand-in for the JellySprite soft-body plug-in (JellySprite, UnityJellySprite). No physics moves
// anything: AddForce changes the velocity of each reference point's body by one frame of force,
// at mass 1, and the host reports contacts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JellySprite : MonoBehaviour {
	const int REFERENCE_POINT_COUNT = 8;

	public class ReferencePoint {
		public Rigidbody2D Body2D = new Rigidbody2D();
	}

	public class JellyCollision2D {
		public Collision2D Collision2D;
	}

	public List<ReferencePoint> ReferencePoints = Enumerable.Range(0, REFERENCE_POINT_COUNT).Select(i => new ReferencePoint()).ToList();

	public void AddForce(Vector2 force) {
		foreach (ReferencePoint point in ReferencePoints) point.Body2D.velocity += force * Engine.FRAME_TIME;
	}
}

public class UnityJellySprite : JellySprite {
}
