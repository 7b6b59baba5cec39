// Stand-ins for NGUI's controls (the NGUI plug-in is not available here): a button keeps whether it is
// enabled and runs its click delegates, a grid lists its children, and NGUITools adds a child from a prefab.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A method of a MonoBehaviour to call, with the parameters it takes.</summary>
public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;
	public object[] parameters = new object[0];

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		list.Add(del);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
			del.Execute();
	}

	/// <summary>Calls the method with as many of the parameters as it takes.</summary>
	public void Execute()
	{
		foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			int count = method.GetParameters().Length;
			if (method.Name == methodName && count <= parameters.Length)
			{
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new List<object>(parameters).GetRange(0, count).ToArray(), null);
				return;
			}
		}
	}
}

[StandIn]
public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The message a touch sends; a disabled button does nothing.</summary>
	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

[StandIn]
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	/// <summary>A fresh list of the grid's children.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			list.Add(child);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>Takes the child out of the layout; it stays the grid's child, as in NGUI.</summary>
	public bool RemoveChild(Transform t)
	{
		repositionNow = true;
		return GetChildList().Contains(t);
	}
}

[StandIn]
public class UIScrollView : MonoBehaviour
{
	/// <summary>Nothing is drawn here, so there is no scroll position to reset.</summary>
	public void ResetPosition()
	{
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab as the parent's child, on its layer, at its origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, parent.transform);
		go.layer = parent.layer;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
