using UnityEngine;
using System.Collections;

public class DecreaseCountLabel : MonoBehaviour {
	private UILabel countLabel = null;

	void Awake () {
		countLabel = GetComponent<UILabel>();
	}

	public IEnumerator StartCounter(int startValue, float playTime, GameObject endEventListener = null, string endFunction = "") {
		float currnetTime = 0.0f;
		int value = 0;

		while(currnetTime < playTime) {
			value = (int)Mathf.Lerp(startValue, 0, currnetTime / playTime);

			countLabel.text = value.ToString("#,0");

			currnetTime += Time.deltaTime;
			yield return null;
		}

		countLabel.text = "0";

		if(null != endEventListener) {
			endEventListener.SendMessage(endFunction);
		}
	}
}
