/*
 * Swaps a frame Image's sprite to the entry that matches a rarity. Rarity stores the value only
 * when an entry exists; otherwise it logs an error and keeps the old value.
 */
using UnityEngine;
using UnityEngine.UI;

public class RarityFrameBehaviour : MonoBehaviour 
{
	[SerializeField] private RarityFrameEntry[] frameEntries;
	private Rarity _rarity;

	public Rarity Rarity
	{
	    get { return _rarity; }
        set
        {
            if (SwitchRarityFrameGraphic(value))
            {
                _rarity = value;
            }
            else
            {
                Debug.LogError("ERROR! Rarity frame graphic not set for " + value.ToString());
            }
        }
	}

    private bool SwitchRarityFrameGraphic(Rarity rarity)
    {
        // Reactivates first, so a frame hidden by an earlier empty entry comes back for a rarity
        // that has a sprite.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        for (int i = 0; i < frameEntries.Length; i++)
        {
            if (frameEntries[i].rarity == rarity)
            {
                // An entry with no sprite hides the frame but still counts as found.
                if (frameEntries[i].rarityFrame == null)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Image im = GetComponent<Image>();
                    im.sprite = frameEntries[i].rarityFrame;
                }
                return true;
            }
        }
        return false;
    }
}
