/*
 * Fills a cross-promotion banner with one of three banner types, picked at random, and opens that
 * entry's market_google_url when the banner is clicked.
 */
using UnityEngine;
using System.Collections;
using System;

public class CrossMainBannerController : MonoBehaviour {
	public UISprite icon;
	public UILabel titleLabel_1;
	public UILabel titleLabel_2;
	public UILabel titleLabel_3;

	private CrossMainBannerData crossMainBannerData = new CrossMainBannerData();

	void Awake () {
		// The field is cleared on Awake, so a first run of the coroutine keeps its first random
		// pick.
		crossMainBannerData = null;
	}

	public IEnumerator UpdateCrossMainBannerRandom() {
		while (true) {
			yield return new WaitForEndOfFrame();

			// Random.Range with int bounds excludes the upper bound, so index is 0, 1 or 2. A pick
			// is kept only when it differs from the current banner's type, and each retry waits
			// for the end of a frame.
			int index = UnityEngine.Random.Range(0, 3);
			CrossMainBannerType type = (CrossMainBannerType)index;

			Debug.Log ("########################################## index : " + index);
			Debug.Log ("########################################## type : " + type);

			if(crossMainBannerData == null || crossMainBannerData.type != type) {
				crossMainBannerData = GameDataBase.GetInstance().GetCrossMainBannerData(type);
				break;
			}
		}
		
		icon.spriteName = crossMainBannerData.iconName;

		// These two types use the two-line title layout. Any other type shows titleName_1 alone in
		// the third label.
		if(crossMainBannerData.type == CrossMainBannerType.DDiDiDDong || crossMainBannerData.type == CrossMainBannerType.SlingShot) {
			titleLabel_1.gameObject.SetActive(true);
			titleLabel_2.gameObject.SetActive(true);
			titleLabel_3.gameObject.SetActive(false);
			
			titleLabel_1.text = crossMainBannerData.titleName_1;
			titleLabel_2.text = crossMainBannerData.titleName_2;
		}
		else {
			titleLabel_1.gameObject.SetActive(false);
			titleLabel_2.gameObject.SetActive(false);
			titleLabel_3.gameObject.SetActive(true);
		
			titleLabel_3.text = crossMainBannerData.titleName_1;
		}
	}

	public void OnClickBanner () {
		string url = crossMainBannerData.market_google_url;

		Application.OpenURL (url);
	}
}
