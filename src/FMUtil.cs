using UnityEngine;

namespace Assets.Scripts.Util
{
	public static class FMUtil {
		/// <summary>
		/// The number with thousands separators, for example "1,234".
		/// </summary>
		public static string FormatComma(this int value)
		{
			return value.ToString("#,0");
		}

		/// <summary>
		/// Plays the object's tweens again from their start.
		/// </summary>
		public static void ResetTweener(this GameObject target)
		{
			target.ResetForwardTweener(true);
		}
	}
}
