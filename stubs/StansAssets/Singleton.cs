// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton (the plug-in is not available here): a
// MonoBehaviour made on first use, on an object of its own that is kept across scenes.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = FindObjectOfType<T>();
					if (null == _instance)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<T>();
					}
				}
				return _instance;
			}
		}
	}
}
