using UnityEngine;

/// <summary>
/// Hides its object a moment after it was reset.
/// </summary>
public class AudoDelayDeactive : MonoBehaviour {
	public float delayTime = 1f;

	private float remainTime;

	public void Reset()
	{
		remainTime = delayTime;
	}

	void Update () {
		remainTime -= Time.deltaTime;
		if (0f >= remainTime) {
			gameObject.SetActive(false);
		}
	}
}
