using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean scene with the game data loaded, and fails if an error was logged.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineLoop.Reset();
		AdNetwork.Reset();
		GameDataBase.GetInstance().Initialize();
		GameDataBase.GetInstance().LoadData();
		BillingStore.Reset();
		Common.mainUserInfo = new UserInfo();
	}

	public virtual void Dispose()
	{
		Assert.Empty(EngineLoop.errors);
	}

	/// <summary>The dialog that is open.</summary>
	protected static PopupDialogController Dialog()
	{
		return UnityEngine.Object.FindObjectOfType<PopupDialogController>();
	}

	protected static string DialogText()
	{
		return Dialog().descLabel.text;
	}

	/// <summary>What the action prints.</summary>
	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}
}
