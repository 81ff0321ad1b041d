using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single page of slots built from a loaded prefab. The slot count comes from the prefab's
/// children, not from the list.
/// </summary>
public class InventoryPage : MonoBehaviour 
{
	private InventoryPageSlot[] _slots;

	//called from a loaded prefab
	public void InitInventoryPage(List<ContentInfo> infos)
	{
        _slots = GetComponentsInChildren<InventoryPageSlot>();

        //add a bunch of nulls if we don't have enough infos to fill the array so they are disabled
        if (infos.Count < _slots.Length)
        {
            int i = _slots.Length - infos.Count;
            for (int j = 0; j < i; j++)
            {
                infos.Add(null);
            }
        }
        //set up the content infos for each content slot in the page
        for (int i = 0; i < _slots.Length; i++)
		{
			_slots[i].InitInventoryPageSlot();
            //if we don't have an info for a content slot, hide it, else populate it
            _slots[i].PopulateSlot(infos[i]);
		}
	}
}
