/// <summary>
/// Coin and bolt values by rarity: mission rewards the first time and on repeats (the video bonus
/// doubles them), bolts for a duplicate prize and the bolt price to craft an item.
/// </summary>
public static class RewardValues
{
	public static int Get1TimeCoinRewardForRarity(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Rare:
			return 200;
		case Rarity.Legendary:
		case Rarity.Boss:
			return 500;
		default:
			return 100;
		}
	}

	public static int Get1TimeVideoBonusForRarity(Rarity rarity)
	{
		return Get1TimeCoinRewardForRarity(rarity);
	}

	public static int GetGrindCoinRewardForRarity(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Rare:
			return 50;
		case Rarity.Legendary:
		case Rarity.Boss:
			return 150;
		default:
			return 20;
		}
	}

	public static int GetGrindVideoBonusForRarity(Rarity rarity)
	{
		return GetGrindCoinRewardForRarity(rarity);
	}

	public static int GetDuplicateBoltReward(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Rare:
			return Utils.GlobalConstants.DUPLICATE_RARE_RARITY_DUST;
		case Rarity.Legendary:
			return Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST;
		default:
			return Utils.GlobalConstants.DUPLICATE_COMMON_RARITY_DUST;
		}
	}

	public static int GetRarityBoltPrice(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Common:
			return 250;
		case Rarity.Rare:
			return 750;
		case Rarity.Legendary:
			return 2000;
		default:
			return 0;
		}
	}
}
