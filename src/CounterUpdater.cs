/*
 * Fills four text fields with "owned/total" counts for cars, helmets and arenas each time the
 * object is enabled. Owned counts come from GameManager, and totals come from its resource
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CounterUpdater : MonoBehaviour
{
	public Text carsTotalText;
	public Text levelsTotalText;
	public Text helmetsTotalText;
	public Text helmetsTotalText2;
    
	private void OnEnable()
	{
		UpdateCounters();
	}

	public void UpdateCounters()
	{
		GameManager instance = SingletonBase<GameManager>.Instance;

		this.carsTotalText.text = GetContentItemString(Utils.ItemType.Car);
		this.helmetsTotalText.text = GetContentItemString(Utils.ItemType.Helmet);
		// The second helmet field copies the first field's text instead of recounting.
		this.helmetsTotalText2.text = this.helmetsTotalText.text;

		this.levelsTotalText.text = GetContentItemString(Utils.ItemType.Level);
	}

	private string GetContentItemString(Utils.ItemType itemType)
	{
		GameManager instance = SingletonBase<GameManager>.Instance;
		StringBuilder stringBuilder = new StringBuilder();

		int playerItemCount = 0;
		int totalItemCouint = 0;

		// Every case counts Common, Rare and Legendary items. Any other item type leaves both
		// counts at 0 and yields "0/0". For example, 12 owned out of 40 cars gives "12/40".
		switch (itemType)
		{
		case Utils.ItemType.Car:
			playerItemCount = instance.GetPlayersCarCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			totalItemCouint = instance.resourceManager.GetCarCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			break;
		case Utils.ItemType.Helmet:
			playerItemCount = instance.GetPlayersHelmetCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			totalItemCouint = instance.resourceManager.GetHelmetCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			break;

		case Utils.ItemType.Level:
			playerItemCount = instance.GetPlayersArenaCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			totalItemCouint = instance.resourceManager.GetArenaCount(new Rarity[]
			{
				Rarity.Common,
				Rarity.Rare,
				Rarity.Legendary
			});
			break;
		}

		stringBuilder.Append(playerItemCount.ToString());
		stringBuilder.Append("/");
		stringBuilder.Append(totalItemCouint.ToString());

		return stringBuilder.ToString();
	}
}
