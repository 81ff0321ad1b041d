using UnityEngine;

namespace Utils
{
	/// <summary>
	/// The replay a promotion item found for its video request: shown in the bubble and played from
	/// its address.
	/// </summary>
	public class PromotionLoadedVideo
	{
		public string title = string.Empty;
		public Texture thumbImage;
		public string videoURL;
	}
}
