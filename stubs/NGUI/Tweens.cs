// Stand-ins for NGUI's tweens (the NGUI plug-in is not available here): nothing moves; a tween keeps its
// from and to values and whether it is enabled (playing).
using UnityEngine;

[StandIn]
public class UITweener : MonoBehaviour
{
	public float tweenFactor;

	public void ResetToBeginning()
	{
		tweenFactor = 0f;
	}

	public void PlayForward()
	{
		enabled = true;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
}
