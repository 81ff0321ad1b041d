using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the prize machine's win popup with the prize: its thumbnail, name, rarity and frame, and
/// either the new item line or, for a duplicate, the bolts it was turned into.
/// </summary>
public class PrizeMachineFillData : MonoBehaviour
{
	public Image itemImage;
	public Text itemName;
	public Text rarityLabel;
	public RarityFrameBehaviour rarityFrame;
	public Text resultLabel;
	public GameObject newItemObj;
	public GameObject duplicateObj;

	public void fillInfo(ContentInfo prize, bool isDuplicate)
	{
		LocalizationManager lman = SingletonBase<LocalizationManager>.Instance;

		if (itemImage != null)
		{
			Sprite thumb = SingletonBase<GameManager>.Instance.resourceManager.GetItemThumb(prize.itemType, prize.id);
			itemImage.sprite = thumb;
			itemImage.SetNativeSize();
			// Thumbnails differ in size by type: cars at 1.5, helmets at 3 and arenas at their own
			// size, as the reward popups show them.
			float scale = 1.5f;
			if (prize.itemType == Utils.ItemType.Helmet)
			{
				scale = 3f;
			}
			else if (prize.itemType == Utils.ItemType.Level)
			{
				scale = 1f;
			}
			if (thumb != null)
			{
				itemImage.rectTransform.sizeDelta = new Vector2(scale * thumb.rect.width, scale * thumb.rect.height);
			}
		}

		if (itemName != null)
		{
			itemName.text = prize.LocalizedName;
		}
		if (rarityLabel != null)
		{
			rarityLabel.text = prize.GetRarityString();
		}
		if (rarityFrame != null)
		{
			rarityFrame.Rarity = prize.rarity;
		}

		if (newItemObj != null)
		{
			newItemObj.SetActive(!isDuplicate);
		}
		if (duplicateObj != null)
		{
			duplicateObj.SetActive(isDuplicate);
		}

		if (resultLabel != null)
		{
			if (isDuplicate)
			{
				resultLabel.text = "+" + DuplicateBolts(prize.rarity).ToString() + " " + lman.GetString("bolts");
			}
			else
			{
				string itemTypeName;
				switch (prize.itemType)
				{
				case Utils.ItemType.Helmet:
					itemTypeName = lman.GetString("helmet");
					break;
				case Utils.ItemType.Level:
					itemTypeName = lman.GetString("arena");
					break;
				default:
					itemTypeName = lman.GetString("vehicle");
					break;
				}
				resultLabel.text = lman.GetFormattedString("new_x", itemTypeName);
			}
		}
	}

	// The bolts PrizeMachineMenu pays for a duplicate: none for a rarity other than these three.
	private int DuplicateBolts(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Common:
			return Utils.GlobalConstants.DUPLICATE_COMMON_RARITY_DUST;
		case Rarity.Rare:
			return Utils.GlobalConstants.DUPLICATE_RARE_RARITY_DUST;
		case Rarity.Legendary:
			return Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST;
		default:
			return 0;
		}
	}
}
