/*
 * Reports game achievements to Google Play Games through Unity's Social API. Initialize activates
 * the Play Games platform and starts sign-in. Only a successful sign-in callback sets
 * _initialized, and until then SetAchievementValue and CompleteAchievementType return without
 * reporting anything. Both reporting methods scan the fixed _achievements table, where one
 * AchievementType can map to several entries with different required amounts, and report to every
 * matching entry. A PlayerPrefs flag named LogInEnabled is written before sign-in starts and again
 * from the sign-in result.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class AchievementManager
{
		/// <summary>
		/// Table of platform achievement keys, each with its type and the amount that completes it.
		/// Several tiers can share a type, and entries need not be in ascending order, because
		/// lookups match by value rather than by position. AchievementType values that are absent
		/// from this table are still accepted by the reporting methods, which then report nothing.
		/// </summary>
		private Achievement[] _achievements =
		{
				new Achievement("CgkI7K7E-4cLEAIQAg", AchievementType.KillUnicorns, 1),
				new Achievement("CgkI7K7E-4cLEAIQAw", AchievementType.WinGame, 1),
				new Achievement("CgkI7K7E-4cLEAIQBA", AchievementType.SmashHelmets, 10),
				new Achievement("CgkI7K7E-4cLEAIQBQ", AchievementType.SmashHelmets, 100),
				new Achievement("CgkI7K7E-4cLEAIQBg", AchievementType.SmashHelmets, 1000),
				new Achievement("CgkI7K7E-4cLEAIQBw", AchievementType.SmashHelmets, 10000),
				new Achievement("CgkI7K7E-4cLEAIQCA", AchievementType.MissionsCompleted, 10),
				new Achievement("CgkI7K7E-4cLEAIQCQ", AchievementType.MissionsCompleted, 20),
				new Achievement("CgkI7K7E-4cLEAIQCg", AchievementType.MissionsCompleted, 50),
				new Achievement("CgkI7K7E-4cLEAIQCw", AchievementType.MissionsCompleted, 100),
				new Achievement("CgkI7K7E-4cLEAIQDA", AchievementType.HeadShots, 1),
				new Achievement("CgkI7K7E-4cLEAIQDQ", AchievementType.HeadShots, 10),
				new Achievement("CgkI7K7E-4cLEAIQDg", AchievementType.SurviveTime, 60),
				new Achievement("CgkI7K7E-4cLEAIQDw", AchievementType.SurviveTime, 300),
				new Achievement("CgkI7K7E-4cLEAIQEA", AchievementType.SurviveTime, 600),
				new Achievement("CgkI7K7E-4cLEAIQEQ", AchievementType.FlawlessVictory, 1),
				new Achievement("CgkI7K7E-4cLEAIQEg", AchievementType.ShareStats, 1),
				new Achievement("CgkI7K7E-4cLEAIQEw", AchievementType.LocalMultiplayerGames, 10),
				new Achievement("CgkI7K7E-4cLEAIQFA", AchievementType.ShareClips, 1),
				new Achievement("CgkI7K7E-4cLEAIQFQ", AchievementType.UnlockStadium, 1),
				new Achievement("CgkI7K7E-4cLEAIQFg", AchievementType.UnlockStadium, 2),
				new Achievement("CgkI7K7E-4cLEAIQFw", AchievementType.UnlockStadium, 4),
				new Achievement("CgkI7K7E-4cLEAIQGA", AchievementType.UnlockStadium, 3),
				new Achievement("CgkI7K7E-4cLEAIQGQ", AchievementType.HitByUfo, 1),
				new Achievement("CgkI7K7E-4cLEAIQGw", AchievementType.ShootSelf, 1),
				new Achievement("CgkI7K7E-4cLEAIQHA", AchievementType.LoseAllWheels, 1),
				new Achievement("CgkI7K7E-4cLEAIQHQ", AchievementType.HitByAsteroid, 1),
				new Achievement("CgkI7K7E-4cLEAIQHg", AchievementType.WinItemsFromCasino, 50),
				new Achievement("CgkI7K7E-4cLEAIQHw", AchievementType.WinArenasFromCasino, 50),
				new Achievement("CgkI7K7E-4cLEAIQIA", AchievementType.WinHelmetsFromCasino, 50),
				new Achievement("CgkI7K7E-4cLEAIQIQ", AchievementType.WinCarsFromCasino, 50),
				new Achievement("CgkI7K7E-4cLEAIQJA", AchievementType.HitByMine, 1),
				new Achievement("CgkI7K7E-4cLEAIQJQ", AchievementType.DefeatBoss, 1),
				new Achievement("CgkI7K7E-4cLEAIQJg", AchievementType.DefeatBoss, 2),
				new Achievement("CgkI7K7E-4cLEAIQJw", AchievementType.DefeatBoss, 3),
		};
		
		/// <summary>
		/// Set only from the successful authentication callback, so it stays false while sign-in is
		/// pending and after it fails.
		/// </summary>
		private bool _initialized = false;
		
		public enum AchievementType
		{
				SmashHelmets,
				KillUnicorns,
				HitByPenguin,
				HitByUfo,
				HeadShots,
				MissionsCompleted,
				OutsideLevel,
				ShootSelf,
				SurviveTime,
				ShareClips,
				LocalMultiplayerGames,
				ShareStats,
				LoseWheel,
				LoseAllWheels,
				WinGame,
				FlawlessVictory,
				UnlockStadium,
				HitByAsteroid,
				WinItemsFromCasino,
				WinArenasFromCasino,
				WinHelmetsFromCasino,
				WinCarsFromCasino,
				HitByCow,
				HitByMine,
				DefeatBoss
		}

		public void Initialize ()
		{
				// Returns early only after a successful sign-in; after a failure, calling again
				// repeats the whole activation and sign-in.
				if (_initialized) {
						return;
				}
				
				//auto sign-in for GPGS
						PlayerPrefs.SetInt ("LogInEnabled", 1);
						PlayerPrefs.Save ();
						PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();

						PlayGamesPlatform.InitializeInstance (config);

						PlayGamesPlatform.DebugLogEnabled = true;
						PlayGamesPlatform.Activate ();
						
						// Authentication finishes later in the callback, so reports made before it
						// reports success are dropped by the _initialized checks.
						Social.localUser.Authenticate ((bool success) => {
								//successfully signed in
								if (success) {
										Debug.Log ("Social auth succesful");
										_initialized = true;
										PlayerPrefs.SetInt ("LogInEnabled", 0);
										PlayerPrefs.Save ();
								} else {
										Debug.Log ("Social auth failed");
										PlayerPrefs.SetInt ("LogInEnabled", 1);
										PlayerPrefs.Save ();
										Debug.Log ("Do not ask for log in again");
								}
						});
		}
		
		public void SetAchievementValue (AchievementType type, int progress)
		{
				if (!_initialized) {
						return;
				}
				
				foreach (var achievement in _achievements) {
						if (achievement.type == type) {
								// Progress becomes a percentage of each tier's required amount, so
								// one call updates every tier of the type. For SmashHelmets with
								// progress 50, the four tiers get 500, 50, 5 and 0.5 percent.
								Social.ReportProgress (achievement.achievementKey, (double)progress / (double)achievement.requiredAmount * 100f, (bool success) => {
								});
								Debug.Log ("Report achievement " + type + " progress: " + progress + " / " + achievement.requiredAmount);
						}
				}
		}
		
		public void CompleteAchievementType (AchievementType type, int value)
		{
				if (!_initialized) {
						return;
				}
				
				foreach (var achievement in _achievements) {
						// Only the tier whose required amount equals value exactly is set to 100
						// percent. For UnlockStadium with value 3, only the entry with amount 3 is
						// reported, and a value that matches no tier reports nothing.
						if (achievement.type == type && achievement.requiredAmount == value) {
								Social.ReportProgress (achievement.achievementKey, 100, (bool success) => {
								});
								Debug.Log ("Report achievement " + type + " progress: done");
						}
				}
		}
		
		/// <summary>
		/// Pairs a platform achievement key with its type and completion amount. requiredAmount is
		/// the divisor in SetAchievementValue, so a zero here would make the reported percentage
		/// infinite or NaN.
		/// </summary>
		private class Achievement
		{
				internal string achievementKey;
				internal AchievementType type;
				internal int requiredAmount;
				
				internal Achievement (string achievementKey, AchievementType type, int requiredAmount)
				{
						this.achievementKey = achievementKey;
						this.type = type;
						this.requiredAmount = requiredAmount;
				}
		}
}
