// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad network is reached here. A request
// loads at once and raises OnAdLoaded, unless a test's own call made the next request fail. Show raises the
// opening, then the reward (a rewarded video) and the close.
using System;

namespace GoogleMobileAds.Api
{
	/// <summary>Not part of the plug-in: what a test's own calls set.</summary>
	public static class AdNetwork
	{
		/// <summary>When set, the next request fails with this message.</summary>
		public static string nextRequestFailure;
		/// <summary>When set, the next rewarded video is closed before its reward.</summary>
		public static bool closeNextVideoEarly;

		public static void Reset()
		{
			nextRequestFailure = null;
			closeNextVideoEarly = false;
			RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public abstract class AdView
	{
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable CS0067 // Raised on a device when the player leaves the app through the ad; never here.
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

		public void LoadAd(AdRequest request)
		{
			string failure = AdNetwork.nextRequestFailure;
			AdNetwork.nextRequestFailure = null;
			loaded = null == failure;
			if (loaded)
			{
				if (null != OnAdLoaded)
					OnAdLoaded(this, EventArgs.Empty);
			}
			else if (null != OnAdFailedToLoad)
			{
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = failure });
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>A loaded ad is shown once.</summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			if (null != OnAdOpening)
				OnAdOpening(this, EventArgs.Empty);
			Play();
			if (null != OnAdClosed)
				OnAdClosed(this, EventArgs.Empty);
		}

		protected virtual void Play()
		{
		}

		public void Hide()
		{
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class BannerView : AdView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}
	}

	public class NativeExpressAdView : AdView
	{
		public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}
	}

	public class InterstitialAd : AdView
	{
		public InterstitialAd(string adUnitId)
		{
		}
	}

	public class RewardBasedVideoAd : AdView
	{
		public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			LoadAd(request);
		}

		protected override void Play()
		{
			if (null != OnAdStarted)
				OnAdStarted(this, EventArgs.Empty);
			if (AdNetwork.closeNextVideoEarly)
				AdNetwork.closeNextVideoEarly = false;
			else if (null != OnAdRewarded)
				OnAdRewarded(this, new Reward { Type = "Reward", Amount = 1 });
		}
	}
}
