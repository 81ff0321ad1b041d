// Stand-in for the PlayFab SDK's JSON object type (PlayFab.Json): a cloud function's result as a dictionary of names to values.
using System.Collections.Generic;

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
	}
}
