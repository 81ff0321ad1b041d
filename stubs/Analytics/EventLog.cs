// Stand-in helper for the analytics SDKs (GameAnalytics, Flurry, AppsFlyer) and the notification plug-in: writes one log line per call, `SDK: Method(arg, arg, ...)`, with dictionaries as {key=value, ...}.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

internal static class EventLog
{
	internal static void Write(string sdk, string method, params object[] args)
	{
		StringBuilder line = new StringBuilder();
		line.Append(sdk).Append(": ").Append(method).Append('(');
		for (int i = 0; i < args.Length; i++)
		{
			if (i > 0)
			{
				line.Append(", ");
			}
			Append(line, args[i]);
		}
		line.Append(')');
		Debug.Log(line.ToString());
	}

	static void Append(StringBuilder line, object value)
	{
		Dictionary<string, string> table = value as Dictionary<string, string>;
		if (value == null)
		{
			line.Append("null");
		}
		else if (table != null)
		{
			line.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, string> entry in table)
			{
				if (!first)
				{
					line.Append(", ");
				}
				first = false;
				line.Append(entry.Key).Append('=').Append(entry.Value);
			}
			line.Append('}');
		}
		else if (value is string)
		{
			line.Append('"').Append((string)value).Append('"');
		}
		else if (value is bool)
		{
			line.Append((bool)value ? "true" : "false");
		}
		else if (value is Color32)
		{
			Color32 c = (Color32)value;
			line.Append("RGBA(").Append(c.r).Append(", ").Append(c.g).Append(", ").Append(c.b).Append(", ").Append(c.a).Append(')');
		}
		else if (value is float)
		{
			line.Append(((float)value).ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			line.Append(value.ToString());
		}
	}
}
