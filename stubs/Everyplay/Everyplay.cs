// Stand-in for the Everyplay SDK (recording and sharing of game videos): recordings finished in this run are kept with their metadata, playing is logged, and video queries answer from this run's recordings (nothing is uploaded).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityHost;

public class Everyplay : MonoBehaviour
{
	public delegate void UploadDidCompleteDelegate(int videoId);
	public delegate void RequestReadyDelegate(string response);
	public delegate void RequestFailedDelegate(string error);

	// Never raised: nothing is uploaded.
	public static event UploadDidCompleteDelegate UploadDidComplete;

	class Recording
	{
		public int id;
		public Dictionary<string, object> metadata;
	}

	static List<Recording> recordings = new List<Recording>();
	static Dictionary<string, object> metadata = new Dictionary<string, object>();
	static bool recording;
	static bool paused;

	// Player.Reset ends the run: its recordings and handlers are dropped.
	static Everyplay()
	{
		Player.ResetHooks += () =>
		{
			recordings.Clear();
			metadata = new Dictionary<string, object>();
			recording = false;
			paused = false;
			UploadDidComplete = null;
		};
	}

	// The Everyplay gallery.
	public static void Show()
	{
		Debug.Log("Everyplay: Show (the video gallery, " + recordings.Count + " recordings in this run)");
	}

	public static void PlayVideoWithURL(string url)
	{
		Debug.Log("Everyplay: PlayVideoWithURL " + url);
	}

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		metadata = new Dictionary<string, object>();
		Debug.Log("Everyplay: StartRecording");
	}

	public static void PauseRecording()
	{
		if (recording)
		{
			paused = true;
			Debug.Log("Everyplay: PauseRecording");
		}
	}

	public static void ResumeRecording()
	{
		if (recording && paused)
		{
			paused = false;
			Debug.Log("Everyplay: ResumeRecording");
		}
	}

	// Metadata of the recording in progress (or of the last one, when none is in progress).
	public static void SetMetadata(Dictionary<string, object> values)
	{
		foreach (KeyValuePair<string, object> entry in values)
		{
			SetMetadata(entry.Key, entry.Value);
		}
	}

	public static void SetMetadata(string key, object value)
	{
		if (!recording && recordings.Count > 0)
		{
			recordings[recordings.Count - 1].metadata[key] = value;
			return;
		}
		metadata[key] = value;
	}

	// A finished recording is kept for this run with the metadata set while it was made.
	public static void StopRecording()
	{
		if (!recording)
		{
			return;
		}
		recording = false;
		paused = false;
		Recording done = new Recording();
		done.id = recordings.Count + 1;
		done.metadata = metadata;
		recordings.Add(done);
		metadata = new Dictionary<string, object>();
		Debug.Log("Everyplay: StopRecording: recording " + done.id + " kept");
	}

	public static void PlayLastRecording()
	{
		if (recordings.Count == 0)
		{
			Debug.Log("Everyplay: PlayLastRecording: no recording");
			return;
		}
		Debug.Log("Everyplay: PlayLastRecording: recording " + recordings.Count);
	}

	// A call to the Everyplay web API. Answered (next frame): GET of "/games/current/videos"
	// with an optional query: `limit=N`, and `metadata.KEY=VALUE` filters (equal as text). The
	// response is a JSON array of this run's recordings, newest first: {"id", "url",
	// "thumbnail_url", "metadata"}. Anything else fails with "not found".
	public static void MakeRequest(string method, string url, Dictionary<string, object> data, RequestReadyDelegate readyDelegate, RequestFailedDelegate failedDelegate)
	{
		string path = url ?? "";
		string query = "";
		int mark = path.IndexOf('?');
		if (mark >= 0)
		{
			query = path.Substring(mark + 1);
			path = path.Substring(0, mark);
		}
		if (!string.Equals(method, "get", StringComparison.OrdinalIgnoreCase) || path.TrimEnd('/') != "/games/current/videos")
		{
			Player.AfterFrames(1, () =>
			{
				if (failedDelegate != null)
				{
					failedDelegate("not found: " + method + " " + url);
				}
			});
			return;
		}
		string response = Videos(query);
		Player.AfterFrames(1, () =>
		{
			if (readyDelegate != null)
			{
				readyDelegate(response);
			}
		});
	}

	static string Videos(string query)
	{
		int limit = int.MaxValue;
		Dictionary<string, string> filters = new Dictionary<string, string>();
		foreach (string part in query.Split('&'))
		{
			int equals = part.IndexOf('=');
			if (equals <= 0)
			{
				continue;
			}
			string key = Uri.UnescapeDataString(part.Substring(0, equals));
			string value = Uri.UnescapeDataString(part.Substring(equals + 1));
			if (key == "limit")
			{
				int.TryParse(value, out limit);
			}
			else if (key.StartsWith("metadata."))
			{
				filters[key.Substring(9)] = value;
			}
		}
		JArray videos = new JArray();
		for (int i = recordings.Count - 1; i >= 0 && videos.Count < limit; i--)
		{
			Recording r = recordings[i];
			if (!Matches(r, filters))
			{
				continue;
			}
			JObject video = new JObject();
			video["id"] = r.id;
			video["url"] = "everyplay://recordings/" + r.id;
			video["thumbnail_url"] = "everyplay://recordings/" + r.id + "/thumbnail";
			video["metadata"] = JObject.FromObject(r.metadata);
			videos.Add(video);
		}
		return videos.ToString(Newtonsoft.Json.Formatting.None);
	}

	static bool Matches(Recording r, Dictionary<string, string> filters)
	{
		foreach (KeyValuePair<string, string> filter in filters)
		{
			object value;
			if (!r.metadata.TryGetValue(filter.Key, out value) || value == null)
			{
				return false;
			}
			string text = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			if (text != filter.Value)
			{
				return false;
			}
		}
		return true;
	}
}
