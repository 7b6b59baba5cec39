// Stand-in for UnityEngine.GameObject: a named object with an active state, a layer and components.
// GetComponent adds a missing component (the scene or prefab would have held it) unless the type is
// abstract; GetComponentInChildren looks in the object and its children first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool active = true;

		public int layer;

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			EngineLoop.Register(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !isAsset && (null == transform.parentTransform || transform.parentTransform.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool wasActive = activeInHierarchy;
			active = value;
			if (wasActive != activeInHierarchy)
				EngineLoop.ActiveChanged(this, !wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			components.Add(component);
			EngineLoop.FillSceneReferences(component);
			if (activeInHierarchy)
				EngineLoop.Wake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && component)
					return component;
			}
			// Prefab assets and destroyed objects get null here rather than a new component.
			if (type.IsAbstract || isAsset || destroyed)
				return null;
			return AddComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.FindAll(c => c is T && c).ConvertAll(c => (T)c).ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			// When nothing matches, this falls back to GetComponent, which adds the component to
			// this object, so a live, non-asset object gets a new component where Unity returns
			// null.
			return found.Length > 0 ? found[0] : GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			// Inactive objects and their components are included, unlike Unity's
			// GetComponentsInChildren, which skips them unless includeInactive is true.
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, true, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, false, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, true, value, options);
		}

		/// <summary>Calls the public or private method of that name on each of the object's MonoBehaviours.</summary>
		void Send(string methodName, bool hasValue, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				if (!(component is MonoBehaviour) || !component)
					continue;
				MethodInfo method = EngineLoop.FindMethod(component.GetType(), methodName, hasValue ? 1 : 0)
					?? EngineLoop.FindMethod(component.GetType(), methodName, 0);
				if (null == method)
					continue;
				received = true;
				object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			if (!received && SendMessageOptions.RequireReceiver == options)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		/// <summary>An active object by name, or by a path from a root object when the name has a '/'.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0])
					continue;
				if (parts.Length == 1)
					return go;
				if (null != go.transform.parentTransform)
					continue;
				Transform found = go.transform.FindExisting(parts[1]);
				if (null != found && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}

		/// <summary>A copy of this object's hierarchy, with new components of the same types.</summary>
		internal GameObject CloneUnder(Transform parent)
		{
			GameObject clone = CloneTree(parent);
			clone.name = name + "(Clone)";
			clone.SetActive(active);
			return clone;
		}

		GameObject CloneTree(Transform parent)
		{
			GameObject clone = new GameObject(name);
			clone.active = false;
			clone.layer = layer;
			clone.transform.SetParent(parent);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			// Each copy is a fresh instance with default field values, whereas Unity's Instantiate
			// copies the serialized fields of each component.
			foreach (Component component in components)
			{
				if (!(component is Transform))
					clone.AddComponent(component.GetType());
			}
			foreach (Transform child in transform.children)
			{
				GameObject childClone = child.gameObject.CloneTree(clone.transform);
				childClone.active = child.gameObject.active;
			}
			return clone;
		}
	}
}
