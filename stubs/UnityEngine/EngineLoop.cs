// Stand-in for the Unity player's frame loop (not part of Unity's API: the host and the tests drive it).
// A plain, deterministic, single-threaded loop; nothing is drawn. A frame is 1/60 s of game time times
// Time.timeScale: Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines, then the
// objects destroyed during the frame go, then a scene whose activation was allowed a frame before is loaded.
// An exception in a message or a coroutine is printed and recorded in errors, and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const int FramesPerSecond = 60;
		public const int RandomSeed = 1234;

		/// <summary>Errors logged and exceptions caught since the last Reset.</summary>
		public static readonly List<string> errors = new List<string>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Frame()
		{
			Time.NextFrame();
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (!behaviour.started && Running(behaviour, false))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			CallAll("FixedUpdate");
			CallAll("Update");
			ResumeCoroutines(false);
			CallAll("LateUpdate");
			ResumeCoroutines(true);
			Input.EndFrame();
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
			objects.RemoveAll(go => go.destroyed);
			SceneManagement.SceneManager.ActivatePending();
		}

		/// <summary>Runs frames for that many seconds of frames, whatever the time scale.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * FramesPerSecond);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Forgets every scene object, coroutine and setting, as a new start of the player would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.FindAll(go => !go.isAsset))
			{
				go.destroyed = true;
				foreach (Component component in go.components)
					component.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			errors.Clear();
			Time.Reset();
			Random.InitState(RandomSeed);
			PlayerPrefs.DeleteAll();
			Input.EndFrame();
			Application.Reset();
			SceneManagement.SceneManager.Reset();
		}

		/// <summary>The OnApplicationPause message to every live MonoBehaviour.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour.awoken)
					Call(behaviour, "OnApplicationPause", paused);
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static GameObject[] LiveObjects()
		{
			return objects.FindAll(go => !go.destroyed && !go.isAsset).ToArray();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				foreach (Component component in go.components)
				{
					if (component is MonoBehaviour && component)
						found.Add((MonoBehaviour)component);
				}
			}
			return found;
		}

		static bool Running(MonoBehaviour behaviour, bool mustHaveStarted)
		{
			return behaviour && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy
				&& (behaviour.started || !mustHaveStarted);
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (Running(behaviour, true))
					Call(behaviour, message);
			}
		}

		static void Call(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), message, args.Length);
			if (null == method)
				return;
			try
			{
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>The method of that name and parameter count, public or not, on the type or a base type.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; null != t && null == found; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length == parameterCount)
					{
						found = method;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>
		/// Scene references that are still null get blank placeholders, as the scene would have held them: a
		/// child named after the field holding that component, or 8 children named 0..7 under a child named
		/// after an empty array field. Only engine and NGUI types are filled; the game's own are wired by
		/// whoever builds the object. Null public strings become "", as Unity's serializer makes them.
		/// Fields marked [NonSerialized] are left alone, as Unity's serializer leaves them.
		/// </summary>
		internal static void FillSceneReferences(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.IsNotSerialized)
					continue;
				Type type = field.FieldType;
				object value = field.GetValue(component);
				if (typeof(string) == type && null == value)
				{
					field.SetValue(component, string.Empty);
				}
				else if (type.IsArray && IsSceneType(type.GetElementType()) && (null == value || 0 == ((Array)value).Length))
				{
					GameObject holder = Placeholder(component.gameObject, field.Name, typeof(GameObject)) as GameObject;
					Array array = Array.CreateInstance(type.GetElementType(), 8);
					for (int i = 0; i < array.Length; i++)
						array.SetValue(Placeholder(holder, i.ToString(), type.GetElementType()), i);
					field.SetValue(component, array);
				}
				else if (IsSceneType(type) && null == value)
				{
					field.SetValue(component, Placeholder(component.gameObject, field.Name, type));
				}
			}
		}

		static bool IsSceneType(Type type)
		{
			return typeof(GameObject) == type || (typeof(Component).IsAssignableFrom(type)
				&& ("UnityEngine" == type.Namespace || type.IsDefined(typeof(StandInAttribute), true)));
		}

		static object Placeholder(GameObject parent, string name, Type type)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform);
			if (typeof(GameObject) == type)
				return go;
			return go.GetComponent(type);
		}

		internal static void Wake(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (null == behaviour)
				return;
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				Call(behaviour, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (nowActive != go.activeInHierarchy)
					return;
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (null == behaviour || !behaviour)
					continue;
				if (nowActive)
				{
					Wake(behaviour);
				}
				else
				{
					if (behaviour.awoken && behaviour.enabled)
						Call(behaviour, "OnDisable");
					StopCoroutines(behaviour);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void EnabledChanged(Behaviour component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (null != behaviour && behaviour.awoken && behaviour.gameObject.activeInHierarchy)
				Call(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine.owner = owner;
			coroutine.routine = routine;
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				coroutine.done = true;
				Debug.LogException(e);
				return;
			}
			if (!more || coroutine.done)
			{
				coroutine.done = true;
				return;
			}
			object current = coroutine.routine.Current;
			coroutine.yieldFrame = Time.frameCount;
			if (current is IEnumerator)
				current = StartCoroutine(coroutine.owner, (IEnumerator)current);
			else if (current is WaitForSeconds)
				coroutine.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			coroutine.waitFor = current;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done)
					continue;
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
					coroutine.done = true;
				else if (Ready(coroutine, endOfFrame))
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine coroutine, bool endOfFrame)
		{
			object wait = coroutine.waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || coroutine.yieldFrame >= Time.frameCount)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= coroutine.resumeTime;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			return true;
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines)
			{
				if (ReferenceEquals(coroutine.owner, owner))
					coroutine.done = true;
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		/// <summary>OnDisable and OnDestroy for each woken component, then the object is gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (null == go)
			{
				Component component = (Component)obj;
				DestroyComponent(component, component.gameObject.activeInHierarchy);
				component.owner.components.Remove(component);
				return;
			}
			if (null != go.transform.parentTransform)
				go.transform.parentTransform.children.Remove(go.transform);
			DestroyTree(go, go.activeInHierarchy);
		}

		static void DestroyTree(GameObject go, bool wasActive)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject, wasActive && child.gameObject.activeSelf);
			foreach (Component component in go.components.ToArray())
				DestroyComponent(component, wasActive);
			go.destroyed = true;
		}

		static void DestroyComponent(Component component, bool wasActive)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (null != behaviour && behaviour.awoken)
			{
				if (wasActive && behaviour.enabled)
					Call(behaviour, "OnDisable");
				StopCoroutines(behaviour);
				Call(behaviour, "OnDestroy");
			}
			component.destroyed = true;
		}
	}

	/// <summary>
	/// Marks a component type of a plug-in's stand-in (NGUI) whose scene references get blank placeholders,
	/// as those of the engine's own types do. Not part of Unity's API.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class StandInAttribute : Attribute
	{
	}
}
