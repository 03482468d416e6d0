// Stand-in for the engine's physics (UnityEngine), not the real engine: rigidbodies fall under
// Physics.gravity and move by their velocity; there are no collisions.
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider { }

	public struct RaycastHit { }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static void Step(float dt)
		{
			foreach (var g in Engine.objects.ToList())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var rb in g.components.OfType<Rigidbody>().ToList())
				{
					if (rb.isKinematic) continue;
					if (rb.useGravity) rb.velocity += gravity * dt;
					rb.transform.position += rb.velocity * dt;
					float w = rb.angularVelocity.magnitude;
					if (w > 0f) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
				}
			}
		}
	}
}
