using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Asks Everyplay for the videos that match a query and takes one of them, at random, as its video:
/// its address, title and thumbnail. DoOnFetchComplete is raised when a video is found and
/// LoadComplete once its thumbnail is loaded; neither is raised when no video matches.
/// </summary>
public class EveryplayVideoFetcher : MonoBehaviour
{
	private const string VideosPath = "/games/current/videos";

	public event Action<EveryplayVideoFetcher> DoOnFetchComplete;
	public event Action<EveryplayVideoFetcher> LoadComplete;

	public Texture Texture;
	public string VideoUrl;
	public string Title = string.Empty;

	/// <param name="query">A query string such as ReplayVideoRequest.QueryString gives.</param>
	public void FetchVideoWithFullQuery(string query)
	{
		string url = VideosPath;
		if (!string.IsNullOrEmpty(query))
		{
			url += "?" + query;
		}
		Everyplay.MakeRequest("get", url, null, OnRequestReady, OnRequestFailed);
	}

	private void OnRequestReady(string response)
	{
		// The answer may arrive after this fetcher was destroyed with its scene.
		if (this == null)
		{
			return;
		}

		JArray videos = null;
		try
		{
			videos = JToken.Parse(response) as JArray;
		}
		catch (JsonReaderException e)
		{
			Debug.LogError("EveryplayVideoFetcher: unreadable answer: " + e.Message);
		}
		if (videos == null || videos.Count == 0)
		{
			Debug.Log("EveryplayVideoFetcher: no video found");
			return;
		}

		JObject video = videos[UnityEngine.Random.Range(0, videos.Count)] as JObject;
		if (video == null)
		{
			return;
		}
		VideoUrl = (string)video["url"];
		Title = video["title"] != null ? (string)video["title"] : string.Empty;
		if (Title == null)
		{
			Title = string.Empty;
		}
		string thumbnailUrl = (string)video["thumbnail_url"];

		if (DoOnFetchComplete != null)
		{
			DoOnFetchComplete(this);
		}

		LoadThumbnail(thumbnailUrl);
	}

	private void OnRequestFailed(string error)
	{
		if (this == null)
		{
			return;
		}
		Debug.LogWarning("EveryplayVideoFetcher: request failed: " + error);
	}

	// Thumbnail images are not downloaded here: the texture stands for the thumbnail and carries
	// its address as its name.
	private void LoadThumbnail(string thumbnailUrl)
	{
		Texture2D thumbnail = new Texture2D(2, 2, TextureFormat.RGB24, false);
		thumbnail.name = thumbnailUrl ?? string.Empty;
		Texture = thumbnail;

		if (LoadComplete != null)
		{
			LoadComplete(this);
		}
	}
}
