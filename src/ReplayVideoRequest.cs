using System;
using System.Text;

/// <summary>
/// A query for shared replay videos, turned into the query string of the Everyplay videos request
/// by QueryString: how many, in which order, since when, which special content, the mission they
/// were recorded in and any further metadata filters.
/// </summary>
public class ReplayVideoRequest
{
	public enum SortElement
	{
		CreatedAt,
		Likes,
		Views,
		Custom
	}

	public enum SinceDateType
	{
		AllTime,
		Week,
		Month
	}

	public enum SpecialContentType
	{
		Normal,
		BestReplays
	}

	public int limit = 1;
	public SortElement sortElement = SortElement.CreatedAt;
	// The metadata field to sort by when sortElement is Custom, e.g. "metadata.gameTime".
	public string customSortElement;
	public bool sortAscending;
	public SinceDateType sinceDateType = SinceDateType.AllTime;
	public SpecialContentType specialContentType = SpecialContentType.Normal;
	// Below 0 the videos of every mission are asked for.
	public int missionId = -1;
	// Further filters as JSON members, e.g. "\"metadata.missionCompleted\":\"true\"".
	public string filters;

	public static ReplayVideoRequest RequestWithAction(Action<ReplayVideoRequest> action)
	{
		ReplayVideoRequest request = new ReplayVideoRequest();
		action(request);
		return request;
	}

	/// <summary>
	/// E.g. "limit=20&amp;order=likes&amp;direction=desc&amp;since=2016-10-21&amp;metadata.missionId=1003".
	/// </summary>
	public string QueryString()
	{
		StringBuilder query = new StringBuilder();
		query.Append("limit=").Append(limit);
		query.Append("&order=").Append(Uri.EscapeDataString(SortField()));
		query.Append("&direction=").Append(sortAscending ? "asc" : "desc");

		if (sinceDateType != SinceDateType.AllTime)
		{
			DateTime since = DateTime.UtcNow.Date.AddDays(sinceDateType == SinceDateType.Week ? -7 : -30);
			query.Append("&since=").Append(since.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
		}
		if (specialContentType == SpecialContentType.BestReplays)
		{
			query.Append("&special=best_replays");
		}
		if (missionId >= 0)
		{
			query.Append("&metadata.missionId=").Append(missionId);
		}
		if (!string.IsNullOrEmpty(filters))
		{
			query.Append("&filters=").Append(Uri.EscapeDataString("{" + filters + "}"));
		}
		return query.ToString();
	}

	private string SortField()
	{
		switch (sortElement)
		{
		case SortElement.Likes:
			return "likes";
		case SortElement.Views:
			return "views";
		case SortElement.Custom:
			return string.IsNullOrEmpty(customSortElement) ? "created_at" : customSortElement;
		default:
			return "created_at";
		}
	}
}
