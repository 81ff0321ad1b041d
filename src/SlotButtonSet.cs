using UnityEngine;

/// <summary>
/// The sprites of an inventory slot button for one rarity: the button's up, down and disabled
/// states and the icon beside the price (null for no icon).
/// </summary>
[System.Serializable]
public class SlotButtonSet
{
	public Rarity rarity;
	public Sprite iconSprite;
	public Sprite buttonUpSprite;
	public Sprite buttonDownSprite;
	public Sprite disabledSprite;
}
