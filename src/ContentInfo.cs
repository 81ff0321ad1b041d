using System;

/// <summary>
/// Catalogue entry of a car, helmet or arena, as the ResourceManager asset lists it.
/// </summary>
[Serializable]
public class ContentInfo
{
	public int id;
	public Utils.ItemType itemType;
	public Rarity rarity;
	public Utils.UnlockedBy unlockedBy;
	public string nameKey;
	public string localizationKey;
	public int size;
	public bool allowedInKothMode = true;

	public string LocalizedName
	{
		get { return SingletonBase<LocalizationManager>.Instance.GetString(localizationKey); }
	}

	public int GetBoltPrice()
	{
		return RewardValues.GetRarityBoltPrice(rarity);
	}

	public string GetRarityString()
	{
		return SingletonBase<LocalizationManager>.Instance.GetString(rarity.ToString().ToLower());
	}
}
