using System;

namespace Utils
{
	/// <summary>
	/// How often and when a promotion item was last shown; kept in the save.
	/// </summary>
	[Serializable]
	public class PromotionSeenData
	{
		public int times;
		public int lastIndex;
		public DateTime lastDateTime;
	}
}
