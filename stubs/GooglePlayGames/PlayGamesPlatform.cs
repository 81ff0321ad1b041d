// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): configuration and activation are logged; the signed-in player is Social.localUser.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Debug.Log("PlayGamesPlatform: InitializeInstance");
		}

		public static void Activate()
		{
			Debug.Log("PlayGamesPlatform: Activate");
		}
	}
}
