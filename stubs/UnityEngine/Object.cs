// Stand-in for UnityEngine.Object (the Unity engine is not available here): the base of objects and
// components. A destroyed object compares equal to null and converts to false, as in Unity.

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = a, bAlive = b;
			if (!aAlive || !bAlive)
				return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineLoop.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Marks the root of the hierarchy, so calling this on a child keeps its whole tree,
			// whereas Unity only accepts root objects and, with a warning, does nothing for
			// others.
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component component in go.components)
				{
					if (component is T && component)
						return (T)(Object)component;
				}
			}
			return null;
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject clone = source.CloneUnder(parent);
			if (original is GameObject)
				return (T)(Object)clone;
			return (T)(Object)clone.GetComponent(original.GetType());
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			Object clone = Instantiate(original, parent);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}
	}
}
