// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) as Google Play Games serves it: a local player who signs in successfully; achievement progress is kept in memory and logged, and the achievements screen is logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityHost;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		bool signedIn;

		public bool authenticated
		{
			get { return signedIn; }
		}

		// Signs in on the next frame, as the sign-in flow answers later.
		public void Authenticate(Action<bool> callback)
		{
			Player.AfterFrames(1, () =>
			{
				signedIn = true;
				Debug.Log("Social: local user signed in");
				if (callback != null)
				{
					callback(true);
				}
			});
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static LocalUser user = new LocalUser();
		static Dictionary<string, double> progress = new Dictionary<string, double>();

		// Player.Reset signs the player out and forgets the progress.
		static Social()
		{
			Player.ResetHooks += () =>
			{
				user = new LocalUser();
				progress.Clear();
			};
		}

		public static ILocalUser localUser
		{
			get { return user; }
		}

		// Kept per achievement (the highest reported); refused while nobody is signed in.
		public static void ReportProgress(string achievementID, double progressValue, Action<bool> callback)
		{
			bool accepted = user.authenticated;
			if (accepted)
			{
				double known;
				if (!progress.TryGetValue(achievementID, out known) || progressValue > known)
				{
					progress[achievementID] = progressValue;
				}
				Debug.Log("Social: ReportProgress " + achievementID + " " + progressValue);
			}
			else
			{
				Debug.Log("Social: ReportProgress " + achievementID + " refused: not signed in");
			}
			if (callback != null)
			{
				Player.AfterFrames(1, () => callback(accepted));
			}
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI (" + progress.Count + " achievements with progress)");
		}
	}
}
