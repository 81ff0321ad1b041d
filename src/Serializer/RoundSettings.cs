using System;
using Utils;

namespace Serializer
{
	/// <summary>
	/// How a round is played and won. The defaults are a classic round; missions override them.
	/// </summary>
	[Serializable]
	public class RoundSettings
	{
		public bool p1HitEndsGame = true;
		public bool p2HitEndsGame = true;

		public bool winByTime = false;
		public int playerToWinByTime = 2;
		public float winTime;

		public bool winByCollectingItems = false;
		public int itemsToCollect;

		public bool winByEvent = false;
		public int eventFlags = 1;
		public int playerToWinByEvent = 1;

		public int scoreToEndGame = -1;

		public int spawnEnemies;
		public float spawnInterval;

		public bool suddenDeathEnabled;
		public bool overrideSuddenDeathTime;
		public bool suddenDeathRetracts = false;
		public float suddenDeathTime;
		public SerializableSet<string> suddenDeathTypes;
		public SuddenDeathType[] suddenDeathEnums;
		public bool suddenDeathResets = false;
		public float suddenDeathResetTime = 6f;
		public bool fastRetractEnabled = false;

		public bool useCustomTheme;
		public LevelTheme levelTheme;
		public bool upsideDownCamera = false;
		public bool useCustomWaterType = false;
		public SuddenDeathWater.WaterType waterType;
		public string foreGround;
		public bool headLightsOn;
		public bool anchorCameraToRotatingLevel = false;
		public float gravity = -150f;

		public RoundSettings()
		{
		}

		public RoundSettings(GameMode gameMode)
		{
			if (gameMode == GameMode.Koth)
			{
				DefaultKothModeSettings();
			}
			else
			{
				suddenDeathEnabled = true;
			}
		}

		public static RoundSettings SettingsWithAction(Action<RoundSettings> action)
		{
			RoundSettings settings = new RoundSettings();
			action(settings);
			return settings;
		}

		/// <summary>
		/// King of the hill: only the player's helmet ends the run, enemies come without limit, and
		/// sudden death retracts and comes back.
		/// </summary>
		public void DefaultKothModeSettings()
		{
			p1HitEndsGame = true;
			p2HitEndsGame = false;
			spawnEnemies = -1;
			spawnInterval = 5f;
			scoreToEndGame = -1;
			suddenDeathEnabled = true;
			suddenDeathRetracts = true;
			suddenDeathResets = true;
			suddenDeathResetTime = 6f;
			fastRetractEnabled = true;
		}
	}
}
