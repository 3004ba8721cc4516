// Stand-ins for the mobile plugin classes (ads, Google Play leaderboards, native popups and sharing):
// services that are not rebuilt; they keep plain state and log what a device would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GoogleGender { Unknown, Male, Female }

public static class GoogleMobileAd
{
	public static bool IsInited, IsInterstitialReady;
	public static Action OnRewardedVideoLoaded;
	public static Action<int> OnRewardedVideoAdFailedToLoad;
	public static Action<string, int> OnRewarded;
	/// <summary>Unit ids, gender, keywords and test devices: kept, not used.</summary>
	static readonly List<object> settings = new List<object>();
	const int NetworkError = 2;

	internal static void Reset()
	{
		IsInited = IsInterstitialReady = false;
		OnRewardedVideoLoaded = null;
		OnRewardedVideoAdFailedToLoad = null;
		OnRewarded = null;
		settings.Clear();
	}

	public static void Init() => IsInited = true;
	public static void SetInterstisialsUnitID(string android, string ios, string wp8) => settings.Add((android, ios, wp8));
	public static void SetRewardedVideosUnitID(string android, string ios) => settings.Add((android, ios));
	public static void SetGender(GoogleGender gender) => settings.Add(gender);
	public static void AddKeyword(string keyword) => settings.Add(keyword);
	public static void AddTestDevice(string deviceId) => settings.Add(deviceId);
	/// <summary>
	/// The ad counts as ready at once, with no network check, unlike the plugin, whose interstitial
	/// loads from the ad network over time.
	/// </summary>
	public static void LoadInterstitialAd() => IsInterstitialReady = true;

	public static void ShowInterstitialAd()
	{
		Engine.Log("interstitial ad shown");
		IsInterstitialReady = false;
	}

	/// <summary>Loads while the network is reachable; else the load fails with a network error.</summary>
	public static void LoadRewardedVideo()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
			OnRewardedVideoLoaded?.Invoke();
		else
			OnRewardedVideoAdFailedToLoad?.Invoke(NetworkError);
	}

	public static void ShowRewardedVideo()
	{
		Engine.Log("rewarded video watched");
		// The reward name and amount are fixed here; with the real ad network they come from the
		// ad unit's settings.
		OnRewarded?.Invoke("reward", 1);
	}
}

public static class AndroidMessage
{
	public static void Create(string title, string message) => Engine.Log("popup: " + title + " / " + message);
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern) =>
		Engine.Log("share: " + caption + " / " + message + " / image " + texture.width + "x" + texture.height);
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection
{
	public static GPConnectionState state;
	public static readonly GooglePlayConnection Instance = new GooglePlayConnection();

	public void Connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		Engine.Log("Google Play connected");
	}
}

public class GooglePlayManager
{
	public static GooglePlayManager Instance = new GooglePlayManager();
	readonly Dictionary<string, long> best = new Dictionary<string, long>();

	/// <summary>Keeps the best score per leaderboard.</summary>
	public void SubmitScoreById(string leaderboardId, long score, string tag) =>
		best[leaderboardId] = Math.Max(score, best.GetValueOrDefault(leaderboardId));

	public void ShowLeaderBoardsUI() =>
		Engine.Log("leaderboards: " + string.Join(", ", best.Select(b => b.Key + " " + b.Value)));
}
