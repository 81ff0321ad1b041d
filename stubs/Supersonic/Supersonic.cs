// Stand-in for the Supersonic (ironSource) ads SDK: ads are always available once initialised; a rewarded video or an interstitial "plays" at once and raises its events in order on the next frame; the offerwall opens and closes on the next frame, and credits only an offer that a test completed (TestOfferwall.CompleteNextOffer).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHost;

public class Supersonic
{
	public static SupersonicIAgent Agent = new SupersonicAgent();

	// Player.Reset starts a fresh SDK.
	static Supersonic()
	{
		Player.ResetHooks += () =>
		{
			Agent = new SupersonicAgent();
			SupersonicConfig.Instance = new SupersonicConfig();
		};
	}
}

public interface SupersonicIAgent
{
	void start();
	void onPause();
	void onResume();
	void validateIntegration();
	void initRewardedVideo(string appKey, string userId);
	bool isRewardedVideoAvailable();
	void showRewardedVideo();
	void initInterstitial(string appKey, string userId);
	void loadInterstitial();
	void showInterstitial();
	bool isOfferwallAvailable();
	void showOfferwall();
	void getOfferwallCredits();
}

public class SupersonicConfig
{
	public static SupersonicConfig Instance = new SupersonicConfig();

	internal bool clientSideCallbacks;

	public void setClientSideCallbacks(bool status)
	{
		clientSideCallbacks = status;
	}
}

public class SupersonicError
{
	int code;
	string description;

	internal SupersonicError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public override string ToString()
	{
		return code + " : " + description;
	}
}

// The placement a rewarded video was watched at, naming its reward.
public class SupersonicPlacement
{
	string placementName;
	string rewardName;
	int rewardAmount;

	internal SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName;
		this.rewardName = rewardName;
		this.rewardAmount = rewardAmount;
	}

	public override string ToString()
	{
		return placementName + " : " + rewardName + " : " + rewardAmount;
	}
}

// Tests only: nothing in the game, no setting and no input command reaches this class.
public static class TestOfferwall
{
	internal static int credits;

	static TestOfferwall()
	{
		Player.ResetHooks += () => credits = 0;
	}

	// The next showOfferwall (only that one) completes an offer worth these credits.
	public static void CompleteNextOffer(int offerCredits)
	{
		credits = offerCredits;
	}
}

internal class SupersonicAgent : SupersonicIAgent
{
	bool started;
	bool rewardedVideoReady;
	bool interstitialInitialised;
	bool interstitialLoaded;

	public void start()
	{
		started = true;
		Debug.Log("Supersonic: start");
	}

	public void onPause()
	{
		Debug.Log("Supersonic: onPause");
	}

	public void onResume()
	{
		Debug.Log("Supersonic: onResume");
	}

	public void validateIntegration()
	{
		Debug.Log("Supersonic: validateIntegration: the integration is complete (stand-in)");
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		Debug.Log("Supersonic: initRewardedVideo " + appKey + " " + userId);
		rewardedVideoReady = true;
		Player.AfterFrames(1, () =>
		{
			SupersonicEvents.RewardedVideoInitSuccess();
			SupersonicEvents.VideoAvailabilityChanged(true);
		});
	}

	public bool isRewardedVideoAvailable()
	{
		return rewardedVideoReady;
	}

	// Opened, video start, video end, rewarded, closed.
	public void showRewardedVideo()
	{
		if (!rewardedVideoReady)
		{
			Debug.Log("Supersonic: showRewardedVideo: no video (not initialised)");
			return;
		}
		Debug.Log("Supersonic: showRewardedVideo");
		Player.AfterFrames(1, () =>
		{
			SupersonicEvents.RewardedVideoAdOpened();
			SupersonicEvents.VideoStart();
			SupersonicEvents.VideoEnd();
			SupersonicEvents.RewardedVideoAdRewarded(new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1));
			SupersonicEvents.RewardedVideoAdClosed();
		});
	}

	public void initInterstitial(string appKey, string userId)
	{
		Debug.Log("Supersonic: initInterstitial " + appKey + " " + userId);
		interstitialInitialised = true;
		Player.AfterFrames(1, () => SupersonicEvents.InterstitialInitSuccess());
	}

	public void loadInterstitial()
	{
		Debug.Log("Supersonic: loadInterstitial");
		if (!interstitialInitialised)
		{
			Player.AfterFrames(1, () => SupersonicEvents.InterstitialLoadFailed(new SupersonicError(508, "Interstitial is not initialised")));
			return;
		}
		interstitialLoaded = true;
		Player.AfterFrames(1, () => SupersonicEvents.InterstitialReady());
	}

	// Opened, show success, closed.
	public void showInterstitial()
	{
		if (!interstitialLoaded)
		{
			Debug.Log("Supersonic: showInterstitial: no interstitial loaded");
			Player.AfterFrames(1, () => SupersonicEvents.InterstitialShowFailed(new SupersonicError(509, "No interstitial is loaded")));
			return;
		}
		interstitialLoaded = false;
		Debug.Log("Supersonic: showInterstitial");
		Player.AfterFrames(1, () =>
		{
			SupersonicEvents.InterstitialOpen();
			SupersonicEvents.InterstitialShowSuccess();
			SupersonicEvents.InterstitialClose();
		});
	}

	public bool isOfferwallAvailable()
	{
		return started;
	}

	// Opened, credited (only for an offer a test completed), closed.
	public void showOfferwall()
	{
		int credits = TestOfferwall.credits;
		TestOfferwall.credits = 0;
		Debug.Log(credits > 0 ? "Supersonic: showOfferwall: the offerwall is shown, an offer of " + credits + " credits completed, and closed" : "Supersonic: showOfferwall: the offerwall is shown and closed, no offer completed");
		Player.AfterFrames(1, () =>
		{
			SupersonicEvents.OfferwallOpened();
			if (credits > 0)
			{
				SupersonicEvents.OfferwallAdCredited(new Dictionary<string, object> { { "credits", credits }, { "totalCredits", credits }, { "totalCreditsFlag", false } });
			}
			SupersonicEvents.OfferwallClosed();
		});
	}

	public void getOfferwallCredits()
	{
		Debug.Log("Supersonic: getOfferwallCredits: no credits");
	}
}
