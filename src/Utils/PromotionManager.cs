/*
 * Picks the next promotion item to show and records each showing in the player's data.
 * SetupNextPromotionItem filters the items by view limits, spacing in showings, spacing in time, a
 * loaded video and canShow. From the survivors it takes the first item with priority 10000 or
 * more, or else a priority-weighted random candidate. GetNextPromotionItem records the showing and
 * saves the game, and ConsumeNextPromotionItem clears the choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Utils{
	public class PromotionManager
	{
		PromotionItem nextItem;

		public PromotionManager()
		{

		}
		public void Initialize(){
			
			PreloadItems ();
		}

		public void PreloadItems(){
			foreach (PromotionItem item in PromotionData.PromotionItems) {
				item.Preload ();
			}
		}

		public void DismissPromotionItem(){
			GameObject.FindObjectOfType<BobbleheadController> ().Hide ();
		}

		public bool IsNextPromotionItemAvailable(){
			return !(nextItem == null);
		}

		public void ConsumeNextPromotionItem(){
			nextItem = null;
		}

		public void SetupNextPromotionItem(){
			int index = GameManager.Instance.PlayerData.seenPromotionItemsCount;
			int totalPriority = 0;
			PromotionItem forcedItem = null;
			List<PromotionItem> candidates = new List<PromotionItem> ();
			foreach (PromotionItem item in PromotionData.PromotionItems) {
				PromotionSeenData seenData = null;
				if(GameManager.Instance.PlayerData.seenPromotionItems.ContainsKey(item.id))
				{
					seenData = GameManager.Instance.PlayerData.seenPromotionItems[item.id];
				}
				int itemSeenTimes = 0;
				int itemLastIndex = -1;
				// An item never shown is measured from this fixed early date, so the time check
				// below normally passes.
				DateTime itemLastDateTime = DateTime.Parse("2016-05-05");
				if(seenData != null){
					itemSeenTimes = seenData.times;
					itemLastIndex = seenData.lastIndex;
					itemLastDateTime = seenData.lastDateTime;
				}
				// A maxViewCount of 0 or less means no view limit.
				if(item.maxViewCount > 0 && itemSeenTimes >= item.maxViewCount)
				{
					continue;
				}
				if(index < item.minIndex){
					continue;
				}
				// Counts the showings of other items since this item's last one. If it was last
				// shown at index 4 and the current index is 7, this gives 2, which a minShowDelay
				// of 3 rejects.
				int indexDifference = index - itemLastIndex - 1;
				if(itemLastIndex >= 0 && indexDifference < item.minShowDelay)
				{ 
					continue;
				}
				int secondsSinceLastShow = (int)(GameManager.Instance.GetServerOrDeviceTime() - itemLastDateTime).TotalSeconds;
				if(secondsSinceLastShow < item.minTimeBetweenShows){
					continue;
				}
				if(item.video != null && item.loadedVideo == null){
					continue;
				}
				if(item.canShow != null && item.canShow() == false){
					continue;
				}
				if (item.priority >= 10000) {
					forcedItem = item;
					break;
				}
				candidates.Add (item);
				totalPriority += item.priority;
			}
			if (forcedItem != null) {
				nextItem = forcedItem;
				return;
			}
			// Range excludes its max, so the roll runs from 1 to totalPriority. Priorities 3 and 5
			// give rolls 1 to 3 for the first and 4 to 8 for the second. With no candidates
			// nothing is picked, and nextItem keeps its earlier value.
			int roll = UnityEngine.Random.Range (1, totalPriority + 1);
			int current = 0;
			for (int i = 0; i < candidates.Count; i++) {
				PromotionItem randomItem = candidates [i];
				current += randomItem.priority;
				if (roll <= current) {
					nextItem = randomItem;
					break;
				}
			}
		}

		public PromotionItem GetNextPromotionItem(){
			// Requires a chosen item, because ShowItem reads nextItem.id.
			ShowItem ();
			return nextItem;
		}

		void ShowItem(){
			PromotionSeenData seenData = null;
			if(GameManager.Instance.PlayerData.seenPromotionItems.ContainsKey(nextItem.id))
			{
				seenData = GameManager.Instance.PlayerData.seenPromotionItems[nextItem.id];
			}
			if (seenData == null) {
				seenData = new PromotionSeenData ();
				GameManager.Instance.PlayerData.seenPromotionItems.Add (nextItem.id, seenData);
			}
			seenData.lastDateTime = GameManager.Instance.GetServerOrDeviceTime ();
			// The item takes the current global showing index, and the global count then goes up
			// by one.
			seenData.lastIndex = GameManager.Instance.PlayerData.seenPromotionItemsCount++;
			seenData.times++;
			GameManager.Instance.SaveGame ();
		}
	}
}
