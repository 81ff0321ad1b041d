using System;

namespace Serializer
{
	/// <summary>
	/// State of the sale offer popup: where and on which weekday it was shown, and whether it was bought.
	/// </summary>
	[Serializable]
	public class SaleIAP
	{
		public bool bought;
		public string dayOfTheWeek;
		public string popUpPosition;

		public SaleIAP()
		{
		}
	}
}
