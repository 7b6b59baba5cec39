// Stand-ins for Unity's scene components the game touches: renderers and their materials, particles,
// colliders and cameras keep their values; nothing is drawn. SystemInfo describes this machine.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class Material
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color color)
		{
			colors[name] = color;
		}

		public Color GetColor(string name)
		{
			Color color;
			return colors.TryGetValue(name, out color) ? color : Color.white;
		}
	}

	public class MeshRenderer : Component
	{
		/// <summary>
		/// A plain shared field, whereas Unity's renderer.material gives this renderer its own copy
		/// of the material on first access.
		/// </summary>
		public Material material = new Material();
	}

	public class BoxCollider : Component
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class ParticleSystem : Component
	{
		Vector2 velocity;

		public struct MinMaxCurve
		{
			public float constant;

			public static implicit operator MinMaxCurve(float constant)
			{
				MinMaxCurve curve = new MinMaxCurve();
				curve.constant = constant;
				return curve;
			}
		}

		/// <summary>Writes through to its particle system, as Unity's modules do.</summary>
		public struct VelocityOverLifetimeModule
		{
			internal ParticleSystem system;

			public MinMaxCurve x
			{
				get { return system.velocity.x; }
				set { system.velocity.x = value.constant; }
			}

			public MinMaxCurve y
			{
				get { return system.velocity.y; }
				set { system.velocity.y = value.constant; }
			}
		}

		public VelocityOverLifetimeModule velocityOverLifetime
		{
			get
			{
				VelocityOverLifetimeModule module = new VelocityOverLifetimeModule();
				module.system = this;
				return module;
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			// The operating system's description, not the hardware model that Unity reports.
			get { return RuntimeInformation.OSDescription; }
		}
	}
}

namespace UnityEngine.Analytics
{
	/// <summary>Prints each event.</summary>
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> values = new List<string>();
			foreach (KeyValuePair<string, object> pair in eventData)
				values.Add(pair.Key + "=" + pair.Value);
			Debug.Log("Analytics event " + customEventName + " " + string.Join(" ", values));
		}
	}
}
