using UnityEngine;

/// <summary>
/// The casino screen (Utils.Menus.Casino). Its Prize kinds name the item thumbnails that the reward
/// popups show.
/// </summary>
public class CasinoMenu : MenuScreenBase
{
	public enum Prize
	{
		Car,
		Helmet,
		Level
	}

	public static Sprite GetThumbSprite(Prize prize, int id)
	{
		Utils.ItemType itemType = Utils.ItemType.Car;
		if (prize == Prize.Helmet)
		{
			itemType = Utils.ItemType.Helmet;
		}
		else if (prize == Prize.Level)
		{
			itemType = Utils.ItemType.Level;
		}
		return SingletonBase<GameManager>.Instance.resourceManager.GetItemThumb(itemType, id);
	}
}
