using System;
using System.Collections;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// One promotion the bobblehead can show: its texts, buttons and bubble, the filters that decide
	/// when it may be shown (PromotionManager reads them), and an optional replay video, fetched by
	/// Preload; an item with a video request is only shown once its video is loaded.
	/// </summary>
	public class PromotionItem
	{
		public delegate void ButtonDelegate(IMenuScreen menu);

		// Seconds between two requests while no video matched.
		private const float VideoRetryDelay = 60f;

		public int id;
		public string[] textKeys;
		public string[] promotionItemDescriptionReplaceStrings;
		public string bubblePrefabName;
		public bool dismissable;

		public int priority;
		public int minIndex;
		public int minShowDelay;
		public float minTimeBetweenShows;
		public int maxViewCount;
		public Func<bool> canShow;
		public Action onShow;

		public string btn1TextKey;
		public ButtonDelegate btn1Delegate;
		public string btn2TextKey;
		public ButtonDelegate btn2Delegate;

		public ReplayVideoRequest video;
		public PromotionLoadedVideo loadedVideo;

		private EveryplayVideoFetcher _fetcher;

		public static PromotionItem ItemWithAction(Action<PromotionItem> action)
		{
			PromotionItem item = new PromotionItem();
			action(item);
			return item;
		}

		/// <summary>
		/// Starts fetching the item's video, if it has a request; the request is repeated until a
		/// video is found.
		/// </summary>
		public void Preload()
		{
			if (video == null || _fetcher != null)
			{
				return;
			}
			GameObject fetcherObj = new GameObject("PromotionVideoFetcher" + id);
			UnityEngine.Object.DontDestroyOnLoad(fetcherObj);
			_fetcher = fetcherObj.AddComponent<EveryplayVideoFetcher>();
			_fetcher.LoadComplete += OnVideoLoaded;
			_fetcher.StartCoroutine(FetchUntilLoaded());
		}

		public void OnShow()
		{
			if (onShow != null)
			{
				onShow();
			}
		}

		private IEnumerator FetchUntilLoaded()
		{
			while (loadedVideo == null)
			{
				_fetcher.FetchVideoWithFullQuery(video.QueryString());
				yield return new WaitForSecondsRealtime(VideoRetryDelay);
			}
		}

		private void OnVideoLoaded(EveryplayVideoFetcher fetcher)
		{
			PromotionLoadedVideo loaded = new PromotionLoadedVideo();
			loaded.title = fetcher.Title;
			loaded.thumbImage = fetcher.Texture;
			loaded.videoURL = fetcher.VideoUrl;
			loadedVideo = loaded;
		}
	}
}
