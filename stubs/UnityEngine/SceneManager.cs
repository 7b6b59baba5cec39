// Stand-in for Unity's scene loading. Scenes are engine assets and are not written: the host registers a
// set-up for each scene name instead. LoadSceneAsync reports progress 0.9 until its activation is allowed;
// a frame later every root object not kept by DontDestroyOnLoad is destroyed, the set-up runs and the
// operation is done.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool allow = true;
		internal int allowedFrame = Time.frameCount;
		internal string sceneName;

		public float progress { get; internal set; }

		public bool isDone { get; internal set; }

		public bool allowSceneActivation
		{
			get { return allow; }
			set
			{
				if (value && !allow)
					allowedFrame = Time.frameCount;
				allow = value;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public string name;

		/// <summary>The live root objects, without those kept by DontDestroyOnLoad.</summary>
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (null == go.transform.parentTransform && !go.keepOnLoad)
					roots.Add(go);
			}
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> setUps = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		static string activeSceneName = string.Empty;

		/// <summary>Not part of Unity's API: what loading that scene builds.</summary>
		public static void Register(string sceneName, Action setUp)
		{
			setUps[sceneName] = setUp;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!setUps.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation operation = new AsyncOperation();
			operation.sceneName = sceneName;
			operation.progress = 0.9f;
			pending.Add(operation);
			return operation;
		}

		public static Scene GetActiveScene()
		{
			Scene scene = new Scene();
			scene.name = activeSceneName;
			return scene;
		}

		internal static void ActivatePending()
		{
			foreach (AsyncOperation operation in pending.ToArray())
			{
				if (!operation.allowSceneActivation || Time.frameCount <= operation.allowedFrame)
					continue;
				pending.Remove(operation);
				foreach (GameObject root in GetActiveScene().GetRootGameObjects())
					EngineLoop.DestroyNow(root);
				activeSceneName = operation.sceneName;
				try
				{
					setUps[operation.sceneName]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				operation.progress = 1f;
				operation.isDone = true;
			}
		}

		internal static void Reset()
		{
			setUps.Clear();
			pending.Clear();
			activeSceneName = string.Empty;
		}
	}
}
