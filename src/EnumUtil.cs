using System;

namespace Assets.Scripts.Util
{
	public static class EnumUtil<T> {
		/// <summary>
		/// The member with that exact name (or number).
		/// </summary>
		public static T Parse(string value)
		{
			return (T)Enum.Parse(typeof(T), value);
		}
	}
}
