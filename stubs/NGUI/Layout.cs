// Stand-ins for NGUI's layout parts, slider, text list and event listener (the NGUI plug-in is not available
// here). The listener gets the OnPress, OnClick and OnDrag messages a touch sends and calls its delegates.
using UnityEngine;

[StandIn]
public class UIRoot : MonoBehaviour
{
	public bool fitWidth;
	public bool fitHeight;
}

[StandIn]
public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
}

[StandIn]
public class UITextList : MonoBehaviour
{
}

[StandIn]
public class UISlider : MonoBehaviour
{
	public float value;
}

[StandIn]
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (null != onClick)
			onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (null != onPress)
			onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (null != onDrag)
			onDrag(gameObject, delta);
	}
}
