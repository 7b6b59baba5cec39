// Stand-in for UnityEngine.Transform: parent and children, and local and world position, rotation and
// scale as plain vectors (the world value is the parent's plus the local one; scale is local only).
// Find/FindChild create the blank children along a path that the scene would have held.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return null == parentTransform ? this : parentTransform.root; }
		}

		public Vector3 position
		{
			get { return null == parentTransform ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = null == parentTransform ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return null == parentTransform ? localRotation : Quaternion.Euler(parentTransform.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = null == parentTransform ? value : Quaternion.Euler(value.eulerAngles - parentTransform.rotation.eulerAngles); }
		}

		public int childCount { get { return children.Count; } }

		/// <summary>Keeps the local position, rotation and scale.</summary>
		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			if (null != parentTransform)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (null != newParent)
				newParent.children.Add(this);
			if (wasActive != gameObject.activeInHierarchy)
				EngineLoop.ActiveChanged(gameObject, !wasActive);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetAsFirstSibling()
		{
			if (null == parentTransform)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = Quaternion.Euler(localRotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = current.children.Find(child => child.name == part);
				if (null == next)
				{
					next = new GameObject(part).transform;
					next.SetParent(current);
				}
				current = next;
			}
			return current;
		}

		/// <summary>The obsolete name of Find, still used by the game's scripts.</summary>
		public Transform FindChild(string path)
		{
			return Find(path);
		}

		/// <summary>Find without creating anything: null when a part of the path is missing.</summary>
		internal Transform FindExisting(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.Find(child => child.name == part);
				if (null == current)
					return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
