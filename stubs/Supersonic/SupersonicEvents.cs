// Stand-in for the Supersonic SDK's event component (SupersonicEvents): the static events the game subscribes to, raised by the stand-in agent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SupersonicEvents : MonoBehaviour
{
	/// <summary>
	/// No method here raises onRewardedVideoInitFailEvent, onInterstitialInitFailedEvent,
	/// onInterstitialClickEvent, onOfferwallInitSuccessEvent, onOfferwallInitFailEvent,
	/// onOfferwallShowFailEvent or onGetOfferwallCreditsFailEvent, so their handlers never run in
	/// this stub, while the SDK raises them on failures, clicks and offerwall start-up.
	/// </summary>
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;
	public static event Action onInterstitialInitSuccessEvent;
	public static event Action<SupersonicError> onInterstitialInitFailedEvent;
	public static event Action onInterstitialReadyEvent;
	public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
	public static event Action onInterstitialShowSuccessEvent;
	public static event Action<SupersonicError> onInterstitialShowFailedEvent;
	public static event Action onInterstitialClickEvent;
	public static event Action onInterstitialOpenEvent;
	public static event Action onInterstitialCloseEvent;
	public static event Action onOfferwallInitSuccessEvent;
	public static event Action<SupersonicError> onOfferwallInitFailEvent;
	public static event Action onOfferwallOpenedEvent;
	public static event Action<SupersonicError> onOfferwallShowFailEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
	public static event Action<SupersonicError> onGetOfferwallCreditsFailEvent;
	public static event Action onOfferwallClosedEvent;

	// Player.Reset destroys objects without OnDisable, so their handlers are dropped here.
	static SupersonicEvents()
	{
		UnityHost.Player.ResetHooks += () =>
		{
			onRewardedVideoInitSuccessEvent = null;
			onRewardedVideoInitFailEvent = null;
			onRewardedVideoAdOpenedEvent = null;
			onRewardedVideoAdRewardedEvent = null;
			onRewardedVideoAdClosedEvent = null;
			onVideoAvailabilityChangedEvent = null;
			onVideoStartEvent = null;
			onVideoEndEvent = null;
			onInterstitialInitSuccessEvent = null;
			onInterstitialInitFailedEvent = null;
			onInterstitialReadyEvent = null;
			onInterstitialLoadFailedEvent = null;
			onInterstitialShowSuccessEvent = null;
			onInterstitialShowFailedEvent = null;
			onInterstitialClickEvent = null;
			onInterstitialOpenEvent = null;
			onInterstitialCloseEvent = null;
			onOfferwallInitSuccessEvent = null;
			onOfferwallInitFailEvent = null;
			onOfferwallOpenedEvent = null;
			onOfferwallShowFailEvent = null;
			onOfferwallAdCreditedEvent = null;
			onGetOfferwallCreditsFailEvent = null;
			onOfferwallClosedEvent = null;
		};
	}

	internal static void RewardedVideoInitSuccess()
	{
		if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent();
	}

	internal static void VideoAvailabilityChanged(bool available)
	{
		if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(available);
	}

	internal static void RewardedVideoAdOpened()
	{
		if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
	}

	internal static void VideoStart()
	{
		if (onVideoStartEvent != null) onVideoStartEvent();
	}

	internal static void VideoEnd()
	{
		if (onVideoEndEvent != null) onVideoEndEvent();
	}

	internal static void RewardedVideoAdRewarded(SupersonicPlacement placement)
	{
		if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
	}

	internal static void RewardedVideoAdClosed()
	{
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}

	internal static void InterstitialInitSuccess()
	{
		if (onInterstitialInitSuccessEvent != null) onInterstitialInitSuccessEvent();
	}

	internal static void InterstitialReady()
	{
		if (onInterstitialReadyEvent != null) onInterstitialReadyEvent();
	}

	internal static void InterstitialLoadFailed(SupersonicError error)
	{
		if (onInterstitialLoadFailedEvent != null) onInterstitialLoadFailedEvent(error);
	}

	internal static void InterstitialOpen()
	{
		if (onInterstitialOpenEvent != null) onInterstitialOpenEvent();
	}

	internal static void InterstitialShowSuccess()
	{
		if (onInterstitialShowSuccessEvent != null) onInterstitialShowSuccessEvent();
	}

	internal static void InterstitialShowFailed(SupersonicError error)
	{
		if (onInterstitialShowFailedEvent != null) onInterstitialShowFailedEvent(error);
	}

	internal static void InterstitialClose()
	{
		if (onInterstitialCloseEvent != null) onInterstitialCloseEvent();
	}

	internal static void OfferwallOpened()
	{
		if (onOfferwallOpenedEvent != null) onOfferwallOpenedEvent();
	}

	internal static void OfferwallAdCredited(Dictionary<string, object> credits)
	{
		if (onOfferwallAdCreditedEvent != null) onOfferwallAdCreditedEvent(credits);
	}

	internal static void OfferwallClosed()
	{
		if (onOfferwallClosedEvent != null) onOfferwallClosedEvent();
	}
}
