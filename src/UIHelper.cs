using UnityEngine;

namespace Assets.Scripts.Util
{
	public static class UIHelper {
		/// <summary>
		/// Plays the object's NGUI tweens forward again from their start (and its children's, with isIncludeChildren).
		/// </summary>
		public static void ResetForwardTweener(this GameObject target, bool isIncludeChildren)
		{
			UITweener[] tweeners = isIncludeChildren ? target.GetComponentsInChildren<UITweener>() : target.GetComponents<UITweener>();
			foreach (UITweener tweener in tweeners) {
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}

		/// <summary>
		/// A tap on the button calls the target's method with the parameters it takes.
		/// </summary>
		public static void AddOnClickEventForNGUI(MonoBehaviour target, UIButton button, string methodName, Object parameter, Object parameter2)
		{
			EventDelegate onClick = new EventDelegate(target, methodName);
			onClick.parameters = new object[] { parameter, parameter2 };
			EventDelegate.Add(button.onClick, onClick);
		}

		/// <summary>
		/// A colour from 0-255 channel values.
		/// </summary>
		public static Color ColorPercentFromBinary(int r, int g, int b, int a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}
	}
}
