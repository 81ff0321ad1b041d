using UnityEngine;

/// <summary>
/// The frame sprite for one rarity; a null sprite hides the frame.
/// </summary>
[System.Serializable]
public class RarityFrameEntry
{
	public Rarity rarity;
	public Sprite rarityFrame;
}
