using System;

namespace Serializer
{
	/// <summary>
	/// Player settings kept in the save; the audio and recording switches live in PlayerPrefs.
	/// </summary>
	[Serializable]
	public class Settings
	{
		public Settings()
		{
		}
	}
}
