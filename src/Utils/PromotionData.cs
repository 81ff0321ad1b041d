/*
 * Holds the fixed catalogue of promotion bubbles the menus can offer. Each entry is a
 * PromotionItem configured by the delegate passed to ItemWithAction: it sets an id, text keys, a
 * priority, pacing limits and callbacks. canShow decides whether the item is eligible now, onShow
 * sends "shown" analytics, and btn1Delegate runs when the player taps the main button. Several
 * items share state through the GameManager singleton, mainly the PlayerData.seenGuideItems list,
 * which acts as a set of persistent "already clicked" flags. Some canShow callbacks also rewrite
 * textKeys or the description replacement strings, so they must run before the bubble's text is
 * built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MP.PERSISTENT;
using MP.NETWORK;
using UnityEngine.SceneManagement;
using System.Linq;
using MP.GAME;

namespace Utils
{
    public class PromotionData
    {
        
        /// <summary>
        /// A static initializer builds the array once, on first use of the class. Locals declared
        /// inside an item's delegate, such as guideClickName or entry, are captured only by that
        /// item's callbacks and are never shared with other items.
        /// </summary>
        public static PromotionItem [] PromotionItems = {
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// The lowest-priority item has no canShow, onShow or button handler, so it carries
				// only a text key and the dismissable flag.
				i.id = 1;
				i.textKeys = new string[]{"hello"};
				i.dismissable = true;
				i.priority = 0;
                    
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// The video request below picks this item's replay; canShow always returns true,
				// so a 900 interval between shows and a minimum show delay of 4 are its only
				// limits.
				i.id = 2;
				i.textKeys = new string[]{"watch_cool_replay"};
					i.minTimeBetweenShows = 900f;
					i.priority = 50;
					i.minShowDelay = 4;
					i.dismissable = true;
						// Asks for up to 20 replays from the last week, sorted by likes, from
						// normal content.
						i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) 
							{
								r.sortElement = ReplayVideoRequest.SortElement.Likes;
								r.limit = 20;
								r.sinceDateType = ReplayVideoRequest.SinceDateType.Week;
								r.specialContentType = ReplayVideoRequest.SpecialContentType.Normal;
							});
			        i.canShow = delegate() { 
						return true;
					};

			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Two flag names are used. Both are added on click, but canShow checks only
				// guideClickName, so that flag is the one that hides the item for good.
				string guideItemName = "promotionitem-5";
				string guideClickName = "seriously-crossromo-clicked";
				i.id = 5;
				i.textKeys = new string[]{"seriously_cross_promo"};
				i.minIndex = 5;
				i.minTimeBetweenShows = 3600f;
				i.priority = 1000;
				i.dismissable = true;
				i.btn1TextKey = "try_it_out";
				i.bubblePrefabName = "Menus/BubbleSeriously";
				// Steps on tap: add the item flag and save, send the selected event to both
				// analytics services with the player's country, add the click flag, then open the
				// external link. The click flag is added after SaveGame, so it stays in memory
				// until a later SaveGame writes it.
				i.btn1Delegate = delegate(IMenuScreen a){
					SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
					SingletonBase<GameManager>.Instance.SaveGame();
					AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Crosspromo", "Selected", "Seriously", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
					AnalyticsController.FlurryEvent(
						"CROSSPROMO_SELECTED",
						new Dictionary<string,string> {
							{"campaign", "Seriously"},
							{"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
						}
					);
					SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
					Application.OpenURL("https://PUBLISHER_ID.measurementapi.com/serve?action=click&publisher_id=PUBLISHER_ID&site_id=SITE_ID");
				};
				// Eligible only while the click flag is absent and the GameManager campaign gate
				// allows this campaign name. Both checks run again on every call.
				i.canShow = delegate() { 
						return 
							!SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
							SingletonBase<GameManager>.Instance.ShouldShowCampaign("Seriously");
					};
				// Sends the same campaign and country pair as the click handler, but under the
				// "Shown" event names, so shows and clicks can be compared.
				i.onShow = delegate() { 
						AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Crosspromo", "Shown", "Seriously", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
						AnalyticsController.FlurryEvent(
							"CROSSPROMO_SHOWN",
							new Dictionary<string,string> {
								{"campaign", "Seriously"},
								{"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
							}
						);
					};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Priority 1000 with an 1800 gap between shows. The replay comes from the request
				// below.
				i.id = 6;
				i.textKeys = new string[]{"watch_best_replays"};
				i.priority = 1000;
				i.dismissable = true;
				i.minTimeBetweenShows = 1800f;
					// Takes the 5 newest replays from the last month in the best-replays category.
					i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) 
					{
						r.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
						r.limit = 5;
						r.sinceDateType = ReplayVideoRequest.SinceDateType.Month;
						r.specialContentType = ReplayVideoRequest.SpecialContentType.BestReplays;
					});
					// Reads i.loadedVideo, so a video must already be loaded into the item before
					// this runs. Every digit in the title is kept in order and becomes the
					// description's only replacement string. For example, the title "Top 10 of
					// week 3" gives "103".
					i.canShow = delegate() { 
						string title = i.loadedVideo.title;
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						for (int j = 0; j < title.Length; j++) {
							if (char.IsDigit(title[j]))
								sb.Append(title[j]);
						}
						
						i.promotionItemDescriptionReplaceStrings = new string[]{ sb.ToString() };
						return true;
					};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Priority 4000 puts this item above id 6, which uses the same text key. It shares
				// the best-replays source but has a 5*60 = 300 gap and a once-per-video rule.
				i.id = 17;
				i.textKeys = new string[]{"watch_best_replays"};
				i.priority = 4000;
				i.dismissable = true;
				i.minTimeBetweenShows = 5*60f;
					i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) 
					{
						r.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
						// Only the single newest best-replays video of the month is asked for, so
						// the seen flag below tracks just that video.
						r.limit = 1;
						r.sinceDateType = ReplayVideoRequest.SinceDateType.Month;
						r.specialContentType = ReplayVideoRequest.SpecialContentType.BestReplays;
					});
					// Builds the seen flag as "brSeen" plus the digits of the title; for example,
					// the title "Best replays 42" gives "brSeen42". If that flag is already stored
					// the item stays hidden, so each new numbered video is offered once it
					// replaces the old one.
					i.canShow = delegate() { 
						string title = i.loadedVideo.title;
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						for (int j = 0; j < title.Length; j++) {
							if (char.IsDigit(title[j]))
								sb.Append(title[j]);
						}
						var oneSeen = sb.ToString();
						var identifier = "brSeen" + oneSeen;
						
						if(SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(identifier))
							return false;
						
						i.promotionItemDescriptionReplaceStrings = new string[]{ oneSeen };
						return true;
					};
					// Rebuilds the flag with the same digit filter as canShow and stores it, then
					// saves. Both derivations must stay identical: if one changed, the stored flag
					// would no longer match what canShow checks, and the item would never hide.
					i.btn1Delegate = delegate(IMenuScreen m){
						string title = i.loadedVideo.title;
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						for (int j = 0; j < title.Length; j++) {
							if (char.IsDigit(title[j]))
								sb.Append(title[j]);
						}
						var oneSeen = sb.ToString();
						var identifier = "brSeen" + oneSeen;
						SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(identifier);
						SingletonBase<GameManager>.Instance.SaveGame();
					};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// A daily nudge: 1*24*60*60f works out to 86400, which is one day if the interval
				// is counted in seconds.
				i.id = 9;
				i.textKeys = new string[]{"play_todays_superstar_mission"};
				i.priority = 500;
				i.dismissable = true;
				i.minTimeBetweenShows = 1*24*60*60f;
				i.btn1TextKey = string.Empty;
				// Sends the player to the SuperstarStadium menu, the same screen used by the
				// calendar and boss items.
				i.btn1Delegate = delegate(IMenuScreen menu){
					menu.TransitionToNextScreen(Menus.SuperstarStadium);

				} ;
				i.canShow = delegate() { 
					// Today's mission offset comes from the server time, or the device time,
					// through GameManager. The item hides once that day's mission is done, so a
					// new day's offset can show it again.
					int missionOffsetForToday = SingletonBase<GameManager>.Instance.MissionOffsetForDate(SingletonBase<GameManager>.Instance.GetServerOrDeviceTime());
					if(SingletonBase<GameManager>.Instance.IsDailyMissionCompleted(missionOffsetForToday))
						return false;
					return true;
				};
			}),

			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Priority 10100 is the highest value in the list, so this first-run welcome
				// outranks every other eligible item. It can be shown at most 5 times, with no
				// start delay.
				i.id = 12;
				i.textKeys = new string[]{"welcome_start_from_classic"};
				i.priority = 10100;
				i.maxViewCount = 5;
				i.minShowDelay = 0;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				// Sets up a fresh single-player Classic match against the AI. The mission is
				// cleared, and both cars, both helmets and the level are set to index 0 before the
				// Game scene is loaded. Unity's LoadScene finishes on a later frame, so
				// activeScene is set before the new scene is actually running.
				i.btn1Delegate = delegate(IMenuScreen menu){
					SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Classic;
					SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
					SingletonBase<GameManager>.Instance.currentMission = null;
					SingletonBase<GameManager>.Instance.matchSettings.p1Car = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2Car = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2AIOn = true;
					SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
					SingletonBase<GameManager>.Instance.matchSettings.level = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = 0;
					SingletonBase<GameManager>.Instance.matchSettings.gameMode = GameMode.Classic;
					SceneManager.LoadScene("Game");
					SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
				} ;
				// Both conditions must hold: GameManager reports a first run, and the
				// HelmetSmashed statistic is still 0. One smash is enough to hide the welcome,
				// even on the first run.
				i.canShow = delegate() { 
					if(!SingletonBase<GameManager>.Instance.FirstRun)
						return false;
					if(SingletonBase<GameManager>.Instance.PlayerData.statistics.HelmetSmashed > 0 )
						return false;
					return true;
				};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Follows the Classic welcome item, but starts a Koth match. Priority 10098 ranks
				// it just below the prize-machine item (10099). It is shown once, and not before
				// index 2.
				i.id = 14;
				i.textKeys = new string[]{"x_is_waiting_for_you"};
				i.priority = 10098;
				i.maxViewCount = 1;
				i.minIndex = 2;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				// Same match setup as the Classic welcome. Only selectedGameMode and
				// matchSettings.gameMode differ, and both must say Koth, or the scene would start
				// in the wrong mode.
				i.btn1Delegate = delegate(IMenuScreen menu){
					SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Koth;
					SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
					SingletonBase<GameManager>.Instance.currentMission = null;
					SingletonBase<GameManager>.Instance.matchSettings.p1Car = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2Car = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2AIOn = true;
					SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
					SingletonBase<GameManager>.Instance.matchSettings.level = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = 0;
					SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = 0;
					SingletonBase<GameManager>.Instance.matchSettings.gameMode = GameMode.Koth;
					SceneManager.LoadScene("Game");
					SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
				} ;
				// Hidden once the player has played at least one single-player Koth game. The mode's
				// name is translated on every check, in the language shown.
				i.canShow = delegate() { 
					if(SingletonBase<GameManager>.Instance.PlayerData.statistics.GamesPlayed1PKot > 0 )
						return false;
					i.promotionItemDescriptionReplaceStrings = new string[]{ SingletonBase<LocalizationManager>.Instance.GetString("kot_mode") };
					return true;
				};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// A one-time pointer to the mission menu, shown from index 3 on.
				i.id = 7;
				i.textKeys = new string[]{"explore_and_complete_missions"};
				i.priority = 10097;
				i.maxViewCount = 1;
				i.minIndex = 3;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				i.btn1Delegate = delegate(IMenuScreen menu){
					menu.TransitionToNextScreen(Menus.MissionMenu);
				} ;
				// Hidden as soon as missionsCompleted is above 0, so players who have already
				// found missions never see it.
				i.canShow = delegate() { 
					if(SingletonBase<GameManager>.Instance.PlayerData.missionsCompleted > 0 ) 
						return false;
					return true;
				};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Priority 10099 is second only to the Classic welcome. It can be shown twice,
				// from index 1 on.
				i.id = 13;
				i.textKeys = new string[]{"get_new_content_from_prize_machine"};
				i.priority = 10099;
				i.maxViewCount = 2;
				i.minIndex = 1;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				i.btn1Delegate = delegate(IMenuScreen menu){
					menu.TransitionToNextScreen(Menus.PrizeMachine);
				} ;
				i.canShow = delegate() { 
					Debug.LogWarning("can show");
					// Needs at least 1000 coins and no more than 16 owned cars, helmets and levels
					// in total. For example, 1200 coins with 5 cars, 6 helmets and 4 levels gives
					// 15, which is 16 or fewer, so the item shows. At 999 coins, or with 17 items
					// owned, it stays hidden.
					if(SingletonBase<GameManager>.Instance.PlayerData.coins >= 1000 && 
						(SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count +
						 SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds.Count +
						 SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Count) <= 16)
						return true;
					return false;
				};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// canShow always returns true, so maxViewCount 1 and minIndex 4 alone decide when
				// this single inventory reminder appears.
				i.id = 33;
				i.textKeys = new string[]{"check_out_collection"};
				i.priority = 10090;
				i.maxViewCount = 1;
				i.minIndex = 4;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				i.btn1Delegate = delegate(IMenuScreen menu){
					menu.TransitionToNextScreen(Menus.Inventory);
				} ;
				i.canShow = delegate() { 
					return true;
				};
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				
				// A one-time social reward offer, shown from index 4 on.
				i.id = 15;
				i.textKeys = new string[]{"like_on_facebook"};
				i.priority = 10096;
				i.maxViewCount = 1;
				i.minIndex = 4;
				i.dismissable = true;
				i.canShow = delegate() { 
					if(SingletonBase<GameManager>.Instance.PlayerData.fbLikeRewardReclaimed == true)
						return false;
					// The install-age threshold depends on the current scene: 2 minutes in
					// MainMenu and 10 elsewhere. At 5 minutes since install, the item passes in
					// MainMenu but is still hidden elsewhere.
					if(SingletonBase<GameManager>.Instance.PlayerData.minutesSinceInstall < (SingletonBase<GameManager>.Instance.activeScene == Scenes.MainMenu ? 2 : 10))
						return false;
					return true;
				};
				i.btn1TextKey = string.Empty;
				// The Facebook app's profile link is used if its Android package is installed;
				// otherwise the web page opens. The reward steps below run either way, once the
				// link is opened.
				i.btn1Delegate = delegate(IMenuScreen a){
					if(AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana") == true) {
						Application.OpenURL("fb://profile/FACEBOOK_PAGE_ID");
					} else {
						Application.OpenURL("http://www.facebook.com/DriveAheadGame");
					}
						var player=SingletonBase<GameManager>.Instance;
						// This guard makes the coin reward one-time. A second tap after the flag
						// is set only opens the page again.
						if (player.PlayerData.fbLikeRewardReclaimed) 
							return;
						player.PlayerData.fbLikeRewardReclaimed=true;
						// Coins are credited in memory, and the currency analytics event reports
						// the same FBLikeRewardAmount. SaveGame then stores both the new balance
						// and the reclaimed flag, before the coin animation plays.
						player.PlayerData.coins+=GlobalConstants.FBLikeRewardAmount;
						AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GlobalConstants.FBLikeRewardAmount, CurrencyType.Coins, "FB_Like", AnalyticsItemType.Reward);
						player.SaveGame();
						player.PlayFlyingCoins(GlobalConstants.FBLikeRewardAmount, true);
						AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Social", "LikeOnFacebookClicked"});
						// The bubble is dismissed from here through PromotionManager, after the
						// reward is saved.
						SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
												
						// Sends an AppsFlyer rich event with fixed currency, revenue, quantity and
						// content type values for the like.
						var eventParams = new Dictionary<string, string>();
						eventParams.Add("af_currency", "USD");
						eventParams.Add("af_revenue", "0.01");
						eventParams.Add("af_quantity", "1");
						eventParams.Add("af_content_type", "facebook_like");
						AppsFlyer.trackRichEvent("af_facebook_like", eventParams);
					} ;
			}),
			PromotionItem.ItemWithAction(delegate (PromotionItem i){
				// Always eligible. It is limited to one view from index 1 on, and leads to
				// SuperstarStadium.
				i.id = 21;
				i.textKeys = new string[]{"check_out_calendar"};
				i.priority = 10097;
				i.maxViewCount = 1;
				i.minIndex = 1;
				i.dismissable = true;
				i.btn1TextKey = string.Empty;
				i.btn1Delegate = delegate(IMenuScreen menu){
					menu.TransitionToNextScreen(Menus.SuperstarStadium);
				} ;
				i.canShow = delegate() { 
					return true;
				};
			}),
            PromotionItem.ItemWithAction(delegate (PromotionItem i){
                // Shares its priority and view limits with the calendar item. It is gated only by
                // the date check below.
                i.id = 22;
                i.textKeys = new string[]{"boss_fight_available_now"};
                i.priority = 10097;
                i.maxViewCount = 1;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate(IMenuScreen menu){
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);
                } ;
                // True only when today's date is the fixed show date.
                i.canShow = delegate() { 
                    var today = SingletonBase<GameManager>.Instance.today;

                    Debug.Log("today " + today.Day + "/" + today.Month + "/" + today.Year);
                    var showDate = new DateTime(2016,10,28);
                    Debug.Log("show date: " + showDate.Day + "/" + showDate.Month + "/" + showDate.Year);
                    // today.Date drops the time of day, and showDate is at midnight, so Equals
                    // matches only that calendar day, whatever hour it is.
                    if(today.Date.Equals(showDate))	
                        return true;
                    return false;
                };
            }),

            PromotionItem.ItemWithAction(delegate (PromotionItem i){
                // Follows the same two-flag pattern as the id 5 item, but caps views at 3, spaces
                // shows by 30*60 = 1800 and starts from index 10.
                string guideItemName = "promotionitem-19";
                string guideClickName = "sports-crossromo-clicked";
                i.id = 19;
                i.textKeys = new string[]{"new_game"};
                i.minIndex = 10;
                i.minTimeBetweenShows = 30*60f;
                i.maxViewCount = 3;
                i.priority = 10096;
                i.btn1TextKey = "download_now";
                i.bubblePrefabName = "Menus/BubbleSports";
                // Same order as the id 5 click handler: the item flag is saved first, and the
                // click flag is added after SaveGame and opens the store page last.
                i.btn1Delegate = delegate(IMenuScreen a){
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<GameManager>.Instance.SaveGame();
                    AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Crosspromo", "Selected", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_SELECTED",
                        new Dictionary<string,string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
                };
                // Hidden for good after a click, and at other times whenever the GameManager
                // campaign gate rejects this campaign name.
                i.canShow = delegate() { 
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        SingletonBase<GameManager>.Instance.ShouldShowCampaign("SportsBobblehead");
                };
                i.onShow = delegate() { 
                    AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Crosspromo", "Shown", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_SHOWN",
                        new Dictionary<string,string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                };
            }),

            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Promotes one video at a time from GameManager's YouTube content map, whose keys
                // are used as video ids and whose values are used as author names.
                i.id = 20;
                i.dismissable = true;
                i.textKeys = new string[] { "checkout_this_cool_video" };
                i.minTimeBetweenShows = 15*60f;
                i.priority = 10094;
                i.minIndex = 0;
                i.bubblePrefabName = "Menus/BobbleheadYoutubeBubble";
                // Shared by canShow and btn1Delegate. canShow stores the chosen video here, and
                // the click handler reads entry.Key, so canShow must have returned true before the
                // button can act on a real video.
                KeyValuePair<string, string> entry = default(KeyValuePair<string, string>);
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (a) =>
                {
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Crosspromo", "Selected", "YoutubeBobbleHead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_SELECTED",
                        new Dictionary<string, string> {
                            {"campaign", "YoutubeBobbleHead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    // Marking the video id as seen makes the next canShow skip it and move on to
                    // the next unseen key. The save stores that flag before the video page opens.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(entry.Key);
                    SingletonBase<GameManager>.Instance.SaveGame();
                    Application.OpenURL("https://www.youtube.com/watch?v=" + entry.Key);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                        
                };
                // Walks the map's keys and stops at the first one that is neither in
                // seenGuideItems nor rejected by ShouldShowCampaign. For example, with keys A and
                // B where A has already been clicked, B is chosen and its author value picks the
                // text. If no key qualifies, the result is false and entry keeps its last value.
                i.canShow = () =>
                {
                    var youtubeContent = SingletonBase<GameManager>.Instance.GetYoutubeContent();
                    if (youtubeContent != null)
                    {
                        bool canShow = false;
                        foreach (var content in youtubeContent.Keys)
                        {
                                
                            if (!SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(content) && SingletonBase<GameManager>.Instance.ShouldShowCampaign(content))
                            {
                                entry = new KeyValuePair<string, string>(content, youtubeContent[content]);
                                // An empty author name takes the generic text key. A non-empty one
                                // switches to the "by x" text and uses the value as the
                                // replacement string.
                                if (!entry.Value.Equals(string.Empty))
                                {
                                    i.textKeys = new string[] { "check_out_cool_video_by_x" };
                                    i.promotionItemDescriptionReplaceStrings = new string[] { entry.Value };
                                }
                                else
                                {
                                    i.textKeys = new string[] { "checkout_this_cool_video" };
                                    i.promotionItemDescriptionReplaceStrings = null;
                                }
                                canShow = true;
                                break;
                            }
                                
                        }
                        return canShow;
                    }
                        
                    // A null content map means nothing can be offered.
                    return false;
                };
                i.onShow = delegate ()
                {
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Crosspromo", "Shown", "YoutubeBobbleHead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_SHOWN",
                        new Dictionary<string, string> {
                            {"campaign", "YoutubeBobbleHead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // The integer 1*24*60*60 = 86400 is converted to the float field, so at most one
                // show per 86400.
                i.id = 23;
                string guideClickName = "festive-iap-prices-clicked";
                i.textKeys = new string[] { "check_festival_prices" };
                i.priority = 10095;
                i.minTimeBetweenShows = 1*24*60*60;
                i.minIndex = 1;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadXmasBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    // The flag is set before the shop opens but no SaveGame happens here, so it
                    // lasts only until a later save stores it.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.IAPShop);

                };
                // Eligible only while the sale check in DriveAheadStoreAssets reports true and the
                // player has not yet tapped through.
                i.canShow = () =>
                {
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        DriveAheadStoreAssets.IsChristmasHolidaySaleActive();
                };
            }),

            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Spaced by 2*1*60*60 = 7200 between shows, from index 1 on.
                i.id = 24;
                string guideClickName = "festive-calendar-seen";
                i.textKeys = new string[] { "check_festival_calendar" };
                i.priority = 10094;
                i.minTimeBetweenShows = 2*1*60*60;
                i.minIndex = 1;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadXmasBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);

                };
                i.canShow = () =>
                {
                    // The window includes both its first and last day, since today is reduced to a
                    // date and compared with >= and <=. A single tap sets the flag that hides it
                    // for the rest of the window.
                    DateTime startDate = new DateTime(2016, 12, 1);
                    DateTime endDate = new DateTime(2016, 12, 31);
                    DateTime today =  SingletonBase<GameManager>.Instance.today.Date;
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        today >= startDate && today <= endDate;
                };
            }),

            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Follows the id 19 two-flag pattern. Analytics report the campaign as
                // "SportsBobblehead", but the gate checks the separate name
                // "SportsMissionsBigBobblehead", so this item can be turned on or off on its own.
                string guideItemName = "promotionitem-25";
                string guideClickName = "sports-missions-big-crosspromo-clicked";
                i.id = 25;
                i.textKeys = new string[] { "try_out_new_missions" };
                i.minIndex = 10;
                i.minTimeBetweenShows = 30*60f;
                i.maxViewCount = 3;
                i.priority = 10093;
                i.btn1TextKey = "download_now";
                i.bubblePrefabName = "Menus/BubbleSportsNewMissionsBig";
                i.btn1Delegate = delegate (IMenuScreen a)
                {
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<GameManager>.Instance.SaveGame();
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoMissionsBig", "Selected", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_MISSIONS_BIG_SELECTED",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
                };
                i.canShow = delegate ()
                {
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        SingletonBase<GameManager>.Instance.ShouldShowCampaign("SportsMissionsBigBobblehead");
                };
                i.onShow = delegate ()
                {
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoMissionsBig", "Shown", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_MISSIONS_BIG_SHOWN",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Same as the large missions item, but with its own flags, bubble prefab,
                // analytics names and campaign gate name, so either size can run without the
                // other.
                string guideItemName = "promotionitem-26";
                string guideClickName = "sports-missions-small-crosspromo-clicked";
                i.id = 26;
                i.textKeys = new string[] { "try_out_new_missions" };
                i.minIndex = 10;
                i.minTimeBetweenShows = 30*60f;
                i.maxViewCount = 3;
                i.priority = 10093;
                i.btn1TextKey = "download_now";
                i.bubblePrefabName = "Menus/BubbleSportsNewMissionsSmall";
                i.btn1Delegate  = delegate (IMenuScreen a)
                {
                    // Same tap order as the other store links: the item flag is saved, analytics
                    // are sent, the click flag is added in memory, and then the store page opens.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<GameManager>.Instance.SaveGame();
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoMissionsSmall", "Selected", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_MISSIONS_SMALL_SELECTED",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
                };
                i.btn2Delegate = delegate (IMenuScreen a)
                {
                    // do nothing
                };
                i.canShow = delegate ()
                {
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        SingletonBase<GameManager>.Instance.ShouldShowCampaign("SportsMissionsSmallBobblehead");
                };
                i.onShow = delegate ()
                {
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoMissionsSmall", "Shown", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_MISSIONS_SMALL_SHOWN",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Same pattern as the small missions item, with its own flag, bubble prefab and
                // gate name for the football promotion.
                string guideItemName = "promotionitem-27";
                string guideClickName = "sports-american-football-small-crosspromo-clicked";
                i.id = 27;
                i.textKeys = new string[] { "american_football_arrived" };
                i.minIndex = 10;
                i.minTimeBetweenShows = 30*60f;
                i.maxViewCount = 3;
                i.priority = 10093;
                i.btn1TextKey = "download_now";
                i.bubblePrefabName = "Menus/BubbleSportsAmericanFootball";
                i.btn1Delegate  = delegate (IMenuScreen a)
                {
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<GameManager>.Instance.SaveGame();
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoAmericanFootballSmall", "Selected", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_AMERICAN_FOOTBALL_SMALL_SELECTED",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
                };
                i.btn2Delegate = delegate (IMenuScreen a)
                {
                    // do nothing
                };
                i.canShow = delegate ()
                {
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        SingletonBase<GameManager>.Instance.ShouldShowCampaign("SportsAmericanFootballSmallBobblehead");
                };
                i.onShow = delegate ()
                {
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "CrosspromoAmericanFootballSmall", "Shown", "SportsBobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "CROSSPROMO_AMERICAN_FOOTBALL_SMALL_SHOWN",
                        new Dictionary<string, string> {
                            {"campaign", "SportsBobblehead"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // The click flag string is the same as the text key. It is checked together with a
                // campaign gate, and views are capped at 3, one per 86400.
                i.id = 28;
                string guideClickName = "subscribe_to_youtube";
                i.textKeys = new string[] { "subscribe_to_youtube" };
                i.priority = 10095;
                i.minTimeBetweenShows = 1*24*60*60;
                i.minIndex = 1;
                i.maxViewCount = 3;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadSubscribeYoutubeBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    // Only the in-memory click flag is set before the channel opens; nothing is
                    // saved here.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "SubscribeToYoutubeChannel", "Selected", "Bobblehead", SingletonBase<GameManager>.Instance.PlayerData.countryCode });
                    AnalyticsController.FlurryEvent(
                        "SUBSCRIBE_TO_YOUTUBE_CHANNEL_SELECTED",
                        new Dictionary<string, string> {
                            {"campaign", "SubscribeToYoutube"},
                            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}
                        }
                    );
                    Application.OpenURL("https://www.youtube.com/user/PribevikGames");
                };
                i.canShow = () =>
                {
                    return !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                            SingletonBase<GameManager>.Instance.ShouldShowCampaign("SubscribeToYoutube");

                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // A one-view pointer to SuperstarStadium, shown inside a fixed date window.
                i.id = 29;
                string guideClickName = "check_out_the_new_racing_missions";
                i.textKeys = new string[] { "check_out_the_new_racing_missions" };
                i.priority = 10095;
                i.minIndex = 1;
                i.maxViewCount = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    // The flag is set and the bubble dismissed before the screen change, so the
                    // bubble does not stay up while the next menu opens.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);
                };
                i.canShow = () =>
                {
                    // now is a date at midnight, so every day of the window, including the last,
                    // passes the test. endTime's 23:59 part therefore never excludes the final
                    // day.
                    var startTime = new DateTime(2017, 4, 1, 0, 0, 0);
                    var endTime = new DateTime(2017,4,23,23,59,0);
                    var now = SingletonBase<GameManager>.Instance.today.Date;


                    return !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && 
                            now >= startTime && now <= endTime;

                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // Follows the festive sale item, but is gated by the grand prix sale check and
                // uses its own click flag.
                i.id = 23;
                string guideClickName = "check_out_the_grand_racing_sales_clicked";
                i.textKeys = new string[] { "check_out_the_grand_racing_sales" };
                i.priority = 10095;
                i.minTimeBetweenShows = 1*24*60*60;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.IAPShop);

                };
                i.canShow = () =>
                {
                    return 
                        !SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                        DriveAheadStoreAssets.IsGrandPrixSaleActive();
                };
            }),
            PromotionItem.ItemWithAction((PromotionItem i) =>
            {
                // A one-view stickers notice shown from index 0, with its own bubble prefab.
                i.id = 30;
                string guideClickName = "we_added_stickers_to_imessage";
                i.textKeys = new string[] { "we_added_stickers_to_imessage" };
                i.priority = 10095;
                i.minIndex = 0;
                i.maxViewCount = 1;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadBubbleStickers";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                {
                    // The flag is set and the bubble dismissed; this item's button does not change
                    // screens.
                    SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();

                };
                i.canShow = () =>
                {
                    if (!SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName))
                        return false;
                    return false;
                };
            }),

        };
    }
}
