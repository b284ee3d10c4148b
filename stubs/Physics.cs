// Stand-in for Unity's 2D physics (Rigidbody2D, colliders, PhysicsMaterial2D, Physics2D), plain and with no
// collision solver: after each fixed step a body with wheels rolls on flat level ground. Contacts are not
// detected; OnTrigger...2D messages reach scripts through SendMessage.
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>Degrees a second.</summary>
		public float angularVelocity;
		public float mass = 1, drag, angularDrag, gravityScale = 1;
		public Vector2 centerOfMass;

		public void AddTorque(float torque) { angularVelocity += torque * Time.fixedDeltaTime / mass; }
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force / mass; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
	}

	public static class Physics2D
	{
		/// <summary>Kept for the scripts to read; it moves nothing.</summary>
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>
		/// Each body whose children include wheels (a Rigidbody2D with a CircleCollider2D) takes the wheels' mean
		/// rolling speed along x and moves by it for one fixed step; it stays level.
		/// </summary>
		internal static void Step()
		{
			foreach (var gameObject in PlayerLoop.objects.Where(o => o.activeInHierarchy).ToList())
			{
				var body = gameObject.Find<Rigidbody2D>();
				var wheels = gameObject.transform.children.Where(c => c.gameObject.Find<Rigidbody2D>() != null && c.gameObject.Find<CircleCollider2D>() != null).ToList();
				if (body == null || wheels.Count == 0) continue;
				float speed = wheels.Average(w => -w.gameObject.Find<Rigidbody2D>().angularVelocity * Mathf.Deg2Rad
					* w.gameObject.Find<CircleCollider2D>().radius * w.localScale.x * gameObject.transform.localScale.x);
				body.velocity = new Vector2(speed, 0);
				gameObject.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
			}
		}
	}
}
