/*
 * Counts a label down from a start value to zero over a given time, then optionally messages a
 * listener.
 */
using UnityEngine;
using System.Collections;

public class DecreaseCountLabel : MonoBehaviour {
	private UILabel countLabel = null;

	void Awake () {
		countLabel = GetComponent<UILabel>();
	}

	public IEnumerator StartCounter(int startValue, float playTime, GameObject endEventListener = null, string endFunction = "") {
		float currentTime = 0.0f;
		int value = 0;

		while(currentTime < playTime) {
			// For example, 1000 over 2 s shows 750 after 0.5 s. The loop ends before the ratio
			// reaches 1, so the final 0 is set after it.
			value = (int)Mathf.Lerp(startValue, 0, currentTime / playTime);

			countLabel.text = value.ToString("#,0");

			currentTime += Time.deltaTime;
			yield return null;
		}

		countLabel.text = "0";

		if(null != endEventListener) {
			endEventListener.SendMessage(endFunction);
		}
	}
}
