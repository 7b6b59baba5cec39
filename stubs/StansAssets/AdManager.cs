// Stand-ins for Stan's Assets' Ultimate Mobile ad manager events and IOS Native logger (the plug-in is not
// available here). The logger prints.
using System;
using UnityEngine;

public static class UM_AdManager
{
#pragma warning disable CS0067 // Raised by the plug-in's own banners, which the game does not show.
	public static event Action OnBannerFailedToLoad;
#pragma warning restore CS0067
}

public static class ISN_Logger
{
	public static void Log(object message, LogType logType = LogType.Log)
	{
		Debug.Log("ISN_Logger [" + logType + "] " + message);
	}
}
