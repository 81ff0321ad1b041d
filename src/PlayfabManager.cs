/*
 * Keeps a player's account on the game backend in step with locally saved progress. Login with the
 * device identifier starts everything: it caches the account ID, ensures the account has its three
 * inventory characters (cars, levels, helmets), and fires independent cloud script queries for
 * campaigns, daily missions and video content. Each character's inventory is then merged both ways
 * with the matching PlayerData set, and stray account-level items are removed in batches. The SDK
 * calls are asynchronous, so later steps are chained inside success callbacks, and shared fields
 * such as missingCharacters are only valid within that chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabManager
{
    /// <summary>
    /// Signature for PlayfabInitialized subscribers; no arguments are passed, so handlers read
    /// state such as playfabId from the manager.
    /// </summary>
    public delegate void InitializedEvent();

    /// <summary>
    /// Raised once per successful login, right after Initialized becomes true. Character listing
    /// has only been requested by then, so the character ID properties may still be unset when
    /// handlers run.
    /// </summary>
    public static event InitializedEvent PlayfabInitialized;

    /// <summary>
    /// NA is the default value and stays until the login request answers; Error is set by the login
    /// failure callback.
    /// </summary>
    public enum LoginResult
    {
        NA,
        NewAccount,
        OldAccount,
        Error,
    };

    public readonly string titleId = "YOUR_TITLE_ID";

    public readonly string keychainDeviceIDKey = "device_id";
    public readonly string keychainService = "driveahead";

    /// <summary>
    /// Catalog versions for the three item kinds; InitCharacterInventory picks one from the
    /// character type and passes it to every inventory request and cloud script.
    /// </summary>
    public const string carCatalog = "Cars";
    public const string levelCatalog = "Levels";
    public const string helmetCatalog = "Helmets";
    /// <summary>
    /// Character types double as item IDs in the "Characters" catalog when GrantCharacters creates
    /// a character.
    /// </summary>
    public const string carCharacter = "driveahead.characters.car";
    public const string levelCharacter = "driveahead.characters.level";
    public const string helmetCharacter = "driveahead.characters.helmet";
    /// <summary>
    /// Item IDs are a prefix plus a numeric local ID, e.g. carItemPrefix + 12 gives
    /// "driveahead.items.cars.12"; parsing takes the text after the last '.' to recover 12.
    /// </summary>
    public const string carItemPrefix = "driveahead.items.cars.";
    public const string levelItemPrefix = "driveahead.items.levels.";
    public const string helmetItemPrefix = "driveahead.items.helmets.";

    /// <summary>
    /// The full set of expected character types, copied into missingCharacters each time the
    /// character list arrives.
    /// </summary>
    private string[] allCharacters = { carCharacter, levelCharacter, helmetCharacter };

    /// <summary>
    /// Shared by the InitCharacters → GetMissingCharacterItems → GiveCharacters → GrantCharacters
    /// chain; it is only valid once the character list callback has filled it.
    /// </summary>
    private List<string> missingCharacters;
    /// <summary>
    /// Missing character types the account does not hold as inventory items either; built in
    /// GetMissingCharacterItems and read by GiveCharacters.
    /// </summary>
    private List<string> missingItems;

    public LoginResult loginResult;

    public string playfabId;

    static ErrorCallback bex;
    /// <summary>
    /// Cached by CacheCharacterID from the character list or from a successful grant; stays null
    /// until then, and TryGiveItemsToCharacter returns early on null.
    /// </summary>
    public string CarCharacterID { get; private set; }
    public string LevelCharacterID { get; private set; }
    public string HelmetCharacterID { get; private set; }
    /// <summary>
    /// Set after login succeeds, before character setup finishes; TryGiveItemsToCharacter refuses
    /// to run while false.
    /// </summary>
    public bool Initialized { get; private set; }
    /// <summary>
    /// Stays null until the video content script answers with a "youtubeVideos" value, then is
    /// replaced by a fresh dictionary keyed by video ID.
    /// </summary>
    public Dictionary<string, string> youtubeContent;

    /// <summary>
    /// Skips all backend work in debug builds when GameManager's playfabDisabledInDebug flag is
    /// set, so Initialized stays false and no event fires. TitleId is set on PlayFabSettings before
    /// any request is made.
    /// </summary>
    public void Initialize()
    {
        if (Debug.isDebugBuild && SingletonBase<GameManager>.Instance.playfabDisabledInDebug)
        {
            return;
        }
        PlayFabSettings.TitleId = titleId;
        Login(titleId);
    }


    /// <summary>
    /// Logs in with the device's unique identifier as a custom ID. CreateAccount = true means a
    /// first launch on a device creates the account instead of failing, and NewlyCreated tells the
    /// two cases apart.
    /// </summary>
    private void Login(string titleId)
    {
        string uniqueId = SystemInfo.deviceUniqueIdentifier;

        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            TitleId = titleId,
            CreateAccount = true,
            CustomId = uniqueId
        };

        // The success callback stores the ID in both this manager and PlayerData, starts character
        // setup, flags Initialized, raises the event, then starts the query and cleanup requests,
        // none of which wait for each other. loginResult is assigned last, so event handlers still
        // see its earlier value.
        PlayFabClientAPI.LoginWithCustomID(request, (result) =>
        {
            playfabId = result.PlayFabId;
            SingletonBase<GameManager>.Instance.PlayerData.playfabID = result.PlayFabId;
            InitCharacters();
            Initialized = true;
            if (PlayfabInitialized != null)
                PlayfabInitialized();
            Debug.Log("Got PlayFabID: " + playfabId);
            StartDataQuery();
            StartMissionQuery();
            StartYouTubeQuery();
            CleanUpInventory();



            if (result.NewlyCreated == true)
            {
                loginResult = LoginResult.NewAccount;
                Debug.Log("(new account)");
            }
            else
            {
                loginResult = LoginResult.OldAccount;
                Debug.Log("(existing account)");
            }
        },(error) => {
            // On failure nothing else starts: no characters, queries or event, and Initialized
            // stays false.
            loginResult = LoginResult.Error;
            Debug.Log("Error logging in player with custom ID:");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        });
    }

    /// <summary>
    /// Routes an ID to one of the three cached properties by character type; other types are
    /// ignored.
    /// </summary>
    private void CacheCharacterID(string characterType, string characterID)
    {
        if (characterType.Equals(carCharacter))
            CarCharacterID = characterID;
        else if (characterType.Equals(levelCharacter))
            LevelCharacterID = characterID;
        else if (characterType.Equals(helmetCharacter))
            HelmetCharacterID = characterID;
    }

    /// <summary>
    /// Lists the account's characters, caches each ID, and starts the two-way inventory merge for
    /// every one found. Any of the three expected types still missing leads into the inventory
    /// check and grant chain.
    /// </summary>
    private void InitCharacters()
    {
        ListUsersCharactersRequest request = new ListUsersCharactersRequest() { PlayFabId = playfabId };
        PlayFabClientAPI.GetAllUsersCharacters(request, (result) =>
        {
            // Rebuilt from allCharacters on every listing so earlier runs do not leave stale
            // entries.
            missingCharacters = new List<string>(allCharacters);
            List<CharacterResult> _characters = result.Characters;
            Debug.Log("Successfully fetched a list of player's characters, char count: " + _characters.Count);
            for (int i = 0; i < _characters.Count; i++)
            {
                // List.Remove drops one matching entry. If two characters share a type, the later
                // one overwrites the cached ID and both inventories are merged.
                missingCharacters.Remove(_characters[i].CharacterType);
                CacheCharacterID(_characters[i].CharacterType, _characters[i].CharacterId);
                InitCharacterInventory(_characters[i].CharacterType, _characters[i].CharacterId);
            }

            //The player should have all three characters after this. Usually one or none are missing, unless this is a new account
            if (missingCharacters.Count > 0)
            {
                // Missing characters need an inventory check first, to see which types already
                // exist as account items before any are granted.
                PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), GetMissingCharacterItems, ErrorCallback);
            }
        },(error) => {
            Debug.Log("Error Getting a list of player's characters");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        });
    }

    /// <summary>
    /// Leaves in missingItems only the missing types that do not appear as an ItemId in the account
    /// inventory. Example: no characters and an inventory holding only the car character item gives
    /// missingItems = {level, helmet}.
    /// </summary>
    private void GetMissingCharacterItems(GetUserInventoryResult result)
    {
        //remove missing character types if the player has these characters as items
        missingItems = new List<string>(missingCharacters.ToArray());
        List<ItemInstance> _items = result.Inventory;
        for (int i = 0; i < _items.Count; i++)
        {
            missingItems.Remove(_items[i].ItemId);
        }
        GiveCharacters();
    }

    /// <summary>
    /// Runs the "giveCharacters" cloud script for missingItems, and only on its success continues
    /// to GrantCharacters. When nothing is missing it calls GrantCharacters directly with null.
    /// </summary>
    private void GiveCharacters()
    {
        //missing characters are given as items first if they exist in the player's inventory
        if (missingItems.Count > 0)
        {
            string[] missingItemsArray = missingItems.ToArray();
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "giveCharacters",
                FunctionParameter = new { characters = missingItemsArray },
                GeneratePlayStreamEvent = false,
            };
            PlayFabClientAPI.ExecuteCloudScript(request, GrantCharacters, ErrorCallback);
        }
        else
        {
            // A null result is accepted because LogPossibleCloudScriptErrors checks for null
            // before reading the error.
            GrantCharacters(null);
        }
    }

    /// <summary>
    /// A cloud script error is only logged here; the grant loop still runs. It covers all of
    /// missingCharacters, not just missingItems.
    /// </summary>
    private void GrantCharacters(ExecuteCloudScriptResult result)
    {
        LogPossibleCloudScriptErrors("giveCharacters",result);

        //If the player is missing some characters, these have to still be granted
        for (int i = 0; i < missingCharacters.Count; i++)
        {
            // Create Inventory Character
            GrantCharacterToUserRequest grantRequest = new GrantCharacterToUserRequest()
            {
                CatalogVersion = "Characters",
                ItemId = missingCharacters[i],
                CharacterName = "Inventory Character"
            };

            // Grants are sent together and may answer in any order. Each success caches its ID and
            // starts that character's inventory merge, while a failed grant only reports the
            // error.
            PlayFabClientAPI.GrantCharacterToUser(grantRequest, (grantResult) =>
            {
                Debug.Log("Granting char " + grantResult.CharacterType + ", ID: " + grantResult.CharacterId + " succesful: " + grantResult.Result);
                //successful
                if (grantResult.Result == true)
                {
                    CacheCharacterID(grantResult.CharacterType, grantResult.CharacterId);
                    InitCharacterInventory(grantResult.CharacterType, grantResult.CharacterId);
                }
            }, (error) =>
            {
                Debug.Log("Error granting character to user:");
                Debug.Log(error.ErrorMessage);
                ErrorCallback(error);
            });
        }
    }

    /// <summary>
    /// Picks catalog, local ID set, item type and prefix from the character type, then fetches the
    /// character inventory. Server items missing locally are added to PlayerData and saved, and
    /// local items missing on the server are sent through GiveItemsToCharacter.
    /// </summary>
    private void InitCharacterInventory(string characterType, string characterID)
    {
        //Make sure the player has the items they should have
        //This method checks the inventory in playfab first, and if their were items the player has,
        //but which were not in the PlayfabInventory, they are skipped in the Player Data format in Playfab
        //After this, the same check is done locally inside PlayerData and the player is granted these items
        //with the GiveItemsToCharacter cloud code function
        string catalog = string.Empty;
        // These three locals are assigned in every matched branch, and the final else returns
        // before they are read, so unknown character types do nothing.
        Utils.SerializableSet<int> playerInventory;
        Utils.ItemType itemType;
        string itemPrefix;
        if (characterType.Equals(carCharacter))
        {
            catalog = carCatalog;
            playerInventory = SingletonBase<GameManager>.Instance.PlayerData.openCarIds;
            itemType = Utils.ItemType.Car;
            itemPrefix = carItemPrefix;
        }
        else if (characterType.Equals(levelCharacter))
        {
            catalog = levelCatalog;
            playerInventory = SingletonBase<GameManager>.Instance.PlayerData.openLevelIds;
            itemType = Utils.ItemType.Level;
            itemPrefix = levelItemPrefix;
        }
        else if (characterType.Equals(helmetCharacter))
        {
            catalog = helmetCatalog;
            playerInventory = SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds;
            itemType = Utils.ItemType.Helmet;
            itemPrefix = helmetItemPrefix;
        }
        else
        {
            return;
        }

        GetCharacterInventoryRequest request = new GetCharacterInventoryRequest { CatalogVersion = catalog, CharacterId = characterID };
        PlayFabClientAPI.GetCharacterInventory(request, (result) =>
        {
            //Go through the whole character inventory and if playerdata does not contain the item, add it
            List<ItemInstance> _items = result.Inventory;

            List<int> characterItems = new List<int>();
            for (int i = 0; i < _items.Count; i++)
            {
                // Takes everything after the last '.'; for an ID with no '.', LastIndexOf gives -1
                // and the whole ID is parsed. IDs whose tail is not an integer are skipped.
                string itemIDString = _items[i].ItemId.Substring(_items[i].ItemId.LastIndexOf('.') + 1);
                int itemID = 0;
                if (int.TryParse(itemIDString, out itemID))
                {
                    characterItems.Add(itemID);
                }
            }
            for (int i = 0; i < characterItems.Count; i++)
            {
                if (playerInventory.Contains(characterItems[i]) == false)
                {
                    Debug.Log("Item " + itemPrefix + characterItems[i] + " Found in PLayFab but not in playerdata, adding item to playerdata");
                    // Adds each server-only ID through GameManager rather than directly to the
                    // set.
                    SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(itemType, characterItems[i], false, false);
                }
            }
            // Saves once after the loop, even when nothing was added.
            SingletonBase<GameManager>.Instance.SaveGame();

            //Go through the whole player inventory and if the character inventory does not contain the item, give for Playfab
            List<string> intersection = new List<string>();
            foreach (int itemID in playerInventory)
            {
                if (characterItems.Contains(itemID) == false)
                {
                    intersection.Add(itemPrefix + itemID);
                    Debug.Log("Item " + itemPrefix + itemID + " Found in playerdata but not in PLayFab, adding item to PLayFab");
                }
            }

            //Give playfab any items the player has, but which are missing there
            //Has to be given this way since granting items with an item id which is already associated to the
            //character grants the item to the character anyway
            GiveItemsToCharacter(catalog, characterType, characterID, intersection.ToArray());
        },(error) => {
            Debug.Log("Error fetching character inventory");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        });
    }

    /// <summary>
    /// Public path for granting new local items to a character after setup. It re-reads the
    /// character inventory and sends only IDs not already there. Example: items {3, 7} with 7
    /// already held sends only prefix + "3". If every ID is held, an empty array is still sent.
    /// </summary>
    public void TryGiveItemsToCharacter(string catalog, string characterType, string characterID, int[] items, string itemPrefix)
    {
        // Checked before the Equals calls below so a null characterID returns instead of throwing.
        if (characterID == null || characterID == string.Empty)
        {
            return;
        }

        // Also returns before login completes and when there is nothing to give.
        if (Initialized == false || characterType.Equals(string.Empty) || characterID.Equals(string.Empty) || items.Length == 0)
        {
            return;
        }
        GetCharacterInventoryRequest request = new GetCharacterInventoryRequest { CatalogVersion = catalog, CharacterId = characterID };
        PlayFabClientAPI.GetCharacterInventory(request, (result) =>
        {
            List<ItemInstance> _items = result.Inventory;
            List<int> characterItems = new List<int>();
            for (int i = 0; i < _items.Count; i++)
            {
                string itemIDString = _items[i].ItemId.Substring(_items[i].ItemId.LastIndexOf('.') + 1);
                int itemID = 0;
                if (int.TryParse(itemIDString, out itemID))
                {
                    characterItems.Add(itemID);
                }
            }
            List<string> filteredItemIDs = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                if (characterItems.Contains(items[i]) == false)
                {
                    filteredItemIDs.Add(itemPrefix + items[i]);
                }
                else
                {
                    Debug.Log("Tried to give an item to player on Playfab, but player already had the item. " + itemPrefix + items[i]);
                }
            }
            GiveItemsToCharacter(catalog, characterType, characterID, filteredItemIDs.ToArray());
        },(error) => {
            Debug.Log("Error granting character to user:");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        });
    }

    /// <summary>
    /// Sends the full item IDs to the "giveItemsToCharacter" cloud script with the catalog and
    /// character ID. The answer is only inspected for a "successful" key to log, so the caller gets
    /// no outcome.
    /// </summary>
    private void GiveItemsToCharacter(string catalog, string characterType, string characterID, string[] items)
    {
        if (Debug.isDebugBuild)
        {
            foreach (string item in items)
            {
                Debug.Log("Playfab: Giving item to player: " + item);
            }
        }
        //Cloud script for giving items to player, overwrites if character already has the item
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "giveItemsToCharacter",
            FunctionParameter = new { catalog = catalog, charid = characterID, items = items },
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            LogPossibleCloudScriptErrors("giveItemsToCharacter", result);
            // The script's return value is read as a JSON object; a missing result or missing key
            // ends the callback quietly.
            PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
            object successful;
            if (jsonResult == null || jsonResult.TryGetValue("successful", out successful) == false)
            {
                return;
            }
            Debug.Log("giveItemsToCharacter successful: " + (string)successful);

        }, ErrorCallback);
    }

    /// <summary>
    /// Removes account-level item instances, not character items, whose ItemId contains any of the
    /// three item prefixes or whose catalog is "Gold bundles". Removal goes through the
    /// "removeItemsFromPlayer" cloud script using ItemInstanceId.
    /// </summary>
    private void CleanUpInventory() {
        GetUserInventoryRequest request = new GetUserInventoryRequest();
        PlayFabClientAPI.GetUserInventory(request, (result) =>
        {
            List<ItemInstance> _items = result.Inventory;
            if (_items == null || _items.Count == 0)
            {
                return;
            }

            List<string> itemsToRemove = new List<string>();
            int counter = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                // At most 20 instances go into one request. With 45 matching items, 20 are removed
                // on this login and the rest wait for later logins.
                if (counter >= 20)
                {
                    break;
                }
                string itemID = _items[i].ItemId;
                if (itemID.Contains(carItemPrefix)
                   || itemID.Contains(helmetItemPrefix)
                   || itemID.Contains(levelItemPrefix)
                   || _items[i].CatalogVersion.Equals("Gold bundles"))
                {
                    itemsToRemove.Add(_items[i].ItemInstanceId);
                    counter++;
                }
            }
            if (itemsToRemove.Count == 0)
                return;


            Debug.Log("Removing " + itemsToRemove.Count + " items from player inventory");
            ExecuteCloudScriptRequest executeReq = new ExecuteCloudScriptRequest
            {
                FunctionName = "removeItemsFromPlayer",
                FunctionParameter = new { items = itemsToRemove.ToArray() }
            };
            PlayFabClientAPI.ExecuteCloudScript(executeReq, (cloudScriptResult) =>
            {
                            LogPossibleCloudScriptErrors("removeItemsFromPlayer", cloudScriptResult);
            }, ErrorCallback);
        }, ErrorCallback);
    }

    /// <summary>
    /// Each of the three query starters runs a parameterless cloud script and hands the result to
    /// its On… handler; they are independent and may finish in any order.
    /// </summary>
    private void StartDataQuery()
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "activeCampaigns",
            FunctionParameter = null,
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCampaigns, ErrorCallback);
    }

    private void StartMissionQuery()
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "dailyMissions",
            FunctionParameter = null,
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnMissions, ErrorCallback);
    }

    private void StartYouTubeQuery()
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "youtubeContent",
            FunctionParameter = null,
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnYoutubeContent, ErrorCallback);
    }

    /// <summary>
    /// Expects a "youtubeVideos" string of the form "videoId,author;videoId,author". Each pair
    /// becomes a dictionary entry, and a repeated video ID makes Dictionary.Add throw.
    /// </summary>
    private void OnYoutubeContent(ExecuteCloudScriptResult result)
    {
        PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
        object youtubeVideos;
        if (jsonResult == null || jsonResult.TryGetValue("youtubeVideos", out youtubeVideos) == false)
        {
            return;
        }

        youtubeContent = new Dictionary<string, string>();
        string videos = (string)youtubeVideos;
        string[] videoAndAuthorPairs = videos.Split(new char[] { ';' });
        for (int i = 0; i < videoAndAuthorPairs.Length; i++)
        {
            string[] videoAndAuthorPair = videoAndAuthorPairs[i].Split(new char[] { ',' });
            Debug.Log("video: https://www.youtube.com/watch?v=" + videoAndAuthorPair[0] + " author: " + videoAndAuthorPair[1]);
            youtubeContent.Add(videoAndAuthorPair[0], videoAndAuthorPair[1]);
        }
    }

    /// <summary>
    /// Expects a "missions" string of comma-separated encoded missions; spaces are stripped before
    /// splitting. Each is decoded by Serializer.Mission, and only those with a positive dayOffset
    /// and an id above 20100 reach the calendar manager.
    /// </summary>
    private void OnMissions(ExecuteCloudScriptResult result)
    {
        LogPossibleCloudScriptErrors("dailyMissions", result);
        PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
        object missionsString;
        if (jsonResult == null || jsonResult.TryGetValue("missions", out missionsString) == false)
        {
            return;
        }
        string missionsDecoded = (string)missionsString;
        missionsDecoded = missionsDecoded.Replace(" ", string.Empty);
        string[] missions = missionsDecoded.Split(new char[] { ',' });

        foreach (string mission in missions)
        {
            Serializer.Mission deserializedMission = Serializer.Mission.MissionWithEncodedString(mission, false);
            if (deserializedMission.dayOffset > 0 && deserializedMission.id > 20100)
            {

                Debug.Log("Found daily mission with offset " + deserializedMission.date.ToShortDateString() + " name: " + deserializedMission.missionName);
                SingletonBase<GameManager>.Instance.calendarManager.SetCalendarMission(deserializedMission);
            }
        }
    }


    /// <summary>
    /// Expects a "campaigns" string of comma-separated "name-country" or "name-country-platform"
    /// entries, with spaces removed first. Example: "Summer-US-Android" adds US to Summer,
    /// "Summer-FI" uses platform ALL, and "Summer" alone or a four-part entry is skipped. Because
    /// '-' is the separator, names and countries cannot contain it.
    /// </summary>
    private void OnCampaigns(ExecuteCloudScriptResult result)
    {
        LogPossibleCloudScriptErrors("activeCampaigns", result);
        PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
        object campaignsString;
        if (jsonResult == null || jsonResult.TryGetValue("campaigns", out campaignsString) == false)
        {
            return;
        }
        string campaigns = (string)campaignsString;
        campaigns = campaigns.Replace(" ", string.Empty);
        string[] campaignStrings = campaigns.Split(new char[] { ',' });

        foreach (string campaignString in campaignStrings)
        {
            string[] campaignDatas = campaignString.Split(new char[] { '-' });
            if (campaignDatas.Length < 2 || campaignDatas.Length > 3)
            {
                continue;
            }
            string campaignName = campaignDatas[0];
            string country = campaignDatas[1];
            string platform = campaignDatas.Length > 2 ? campaignDatas[2] : "ALL";

            // Only Android and ALL entries are kept; other platform names are logged and dropped.
            if (!platform.Equals("Android") && !platform.Equals("ALL"))
            {
                Debug.Log("Did not add non-Android campaign " + campaignName);
                continue;
            }


            // Countries accumulate into GameManager's shared set per campaign and are never
            // cleared here, so repeated answers only add.
            Dictionary<string, HashSet<string>> activeCampaigns = SingletonBase<GameManager>.Instance.activeCampaigns;
            if (activeCampaigns.ContainsKey(campaignName) == false)
            {
                activeCampaigns.Add(campaignName, new HashSet<string>());
                Debug.Log("Added campaign " + campaignName);
            }
            activeCampaigns[campaignName].Add(country);
            Debug.Log("Added country " + country + " to campaign " + campaignName);
        }
    }

    /// <summary>
    /// Merges mission progress between PlayerData and the account's user data keys
    /// "unlocked_pools", "unlocked_missions" and "completed_missions". Each ID is stored as one
    /// character whose code is the ID. Both sides end up with the union: the server is updated when
    /// the union is larger than the server lists, and PlayerData when it is larger than the local
    /// ones.
    /// </summary>
    private void SyncMissionProgress()
    {
        List<ushort> completedMissionsLocal = new List<ushort>();
        List<ushort> unlockedMissionsLocal = new List<ushort>();
        List<ushort> unlockedPoolsLocal = new List<ushort>();

        Serializer.PlayerDataObject playerData = SingletonBase<GameManager>.Instance.PlayerData;
        foreach (Serializer.MissionPool missionPool in playerData.missionPools)
        {
            
            // Only opened pools contribute. Their first missionsUnlocked missions count as
            // unlocked, so unlocked missions are treated as a prefix of the list.
            if (missionPool.lockOpened == true)
            {
                unlockedPoolsLocal.Add((ushort)missionPool.id);
                for (int i = 0; i < missionPool.missionsUnlocked; i++)
                {
                    unlockedMissionsLocal.Add((ushort)missionPool.missions[i].id);
                }

                foreach (int completedMissionId in missionPool.finishedMissionIds)
                {
                    completedMissionsLocal.Add((ushort)completedMissionId);
                }

            }
        }


        string completedMissionsString = UShortToString(completedMissionsLocal);
        string unlockedMissionsString = UShortToString(unlockedMissionsLocal);
        string unlockedPoolsString = UShortToString(unlockedPoolsLocal);

        Debug.Log("unlockedPools: " + unlockedPoolsString);
        Debug.Log("unlockedMissionsString: " + unlockedMissionsString);
        Debug.Log("completedMissionsString: " + completedMissionsString );

        // Keys = null asks for every user data key of the account.
        GetUserDataRequest request = new GetUserDataRequest()
        {
            PlayFabId = playfabId,
            Keys = null
        };

        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            List<ushort> unlockedPoolsPlayfab = new List<ushort>();
            List<ushort> unlockedMissionsPlayfab = new List<ushort>();
            List<ushort> completedMissionsPlayfab = new List<ushort>();
            if (result.Data == null || result.Data.Count == 0)
            {
                Debug.Log("No user data available");
            }
            else
            {
                foreach (KeyValuePair<string, UserDataRecord> entry in result.Data)
                {
                    Debug.Log("User data: key - " + entry.Key + " => value - " + entry.Value.Value);
                    if (entry.Key.Equals("unlocked_pools"))
                    {
                        // Each character of the stored string is turned back into its numeric
                        // code, reversing UShortToString.
                        foreach (char c in entry.Value.Value)
                        {
                            unlockedPoolsPlayfab.Add(Convert.ToUInt16(c));
                        }
                    }
                    if (entry.Key.Equals("unlocked_missions"))
                    {
                        foreach (char c in entry.Value.Value)
                        {
                            unlockedMissionsPlayfab.Add(Convert.ToUInt16(c));
                        }
                    }
                    if (entry.Key.Equals("completed_missions"))
                    {
                        foreach (char c in entry.Value.Value)
                        {
                            completedMissionsPlayfab.Add(Convert.ToUInt16(c));
                        }
                    }
                }
            }

            List<ushort> completedMissionsOnline = new List<ushort>();
            List<ushort> unlockedMissionsOnlineOnline = new List<ushort>();
            List<ushort> unlockedPoolsOnline = new List<ushort>();
            // Union also removes duplicates, so the Count comparisons below measure new IDs.
            // Example: local {1,2}, server {2,3} gives {1,2,3}; 3 > 2, so both the server and
            // PlayerData are updated.
            completedMissionsOnline = completedMissionsLocal.Union(completedMissionsPlayfab).ToList();
            unlockedMissionsOnlineOnline = unlockedMissionsLocal.Union(unlockedMissionsPlayfab).ToList();
            unlockedPoolsOnline = unlockedPoolsLocal.Union(unlockedPoolsPlayfab).ToList();

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (completedMissionsOnline.Count > completedMissionsPlayfab.Count)
            {
                string missionString = UShortToString(completedMissionsOnline);
                dictionary.Add("completed_missions", missionString);
                Debug.Log("saving completed missions to cloud: " + missionString);
            }
            if (unlockedMissionsOnlineOnline.Count > unlockedMissionsPlayfab.Count)
            {
                string missionString = UShortToString(unlockedMissionsOnlineOnline);
                dictionary.Add("unlocked_missions", missionString);
            }
            if (unlockedPoolsOnline.Count > unlockedPoolsPlayfab.Count)
            {
                string poolString = UShortToString(unlockedPoolsOnline);
                dictionary.Add("unlocked_pools", poolString);
            }

            // Sent even when the dictionary is empty; only keys whose union grew are overwritten.
            var updateRequest = new UpdateUserDataRequest()
            {
                Data = dictionary
            };
            PlayFabClientAPI.UpdateUserData(updateRequest, (updateResult) =>
            {
                Debug.Log("Successfully updated user data");
            }, (error) =>
            {
                Debug.Log("Got error updating UserData");
                Debug.Log(error.ErrorMessage);
            });


            // Opens every local pool whose ID appears in the merged list; no pool is closed.
            if (unlockedPoolsOnline.Count > unlockedPoolsLocal.Count)
            {
                foreach (Serializer.MissionPool missionPool in playerData.missionPools)
                {
                    foreach (ushort unlockedPool in unlockedPoolsOnline)
                    {
                        if ((ushort)missionPool.id == unlockedPool)
                        {
                            missionPool.lockOpened = true;
                        }
                    }
                }
            }
            // Recounts, per pool, how many of its missions appear in the merged list. This count
            // replaces missionsUnlocked, which the gathering loop above reads as the first N
            // missions.
            if (unlockedMissionsOnlineOnline.Count > unlockedMissionsLocal.Count)
            {
                foreach (Serializer.MissionPool missionPool in playerData.missionPools)
                {
                    int unlocked = 0;
                    foreach (Serializer.Mission mission in missionPool.missions)
                    {
                        foreach (ushort unlockedMission in unlockedMissionsOnlineOnline)
                        {
                            if (mission.id == unlockedMission)
                            {
                                unlocked++;
                                break;
                            }
                        }
                    }
                    missionPool.missionsUnlocked = unlocked;
                }
            }
            if (completedMissionsOnline.Count > completedMissionsLocal.Count)
            {
                foreach (Serializer.MissionPool missionPool in playerData.missionPools)
                {
                    foreach (ushort completedMission in completedMissionsOnline)
                    {
                        // A merged completed ID matches a pool if it equals a mission ID or that
                        // mission's hardcore version ID.
                        if (missionPool.missions.Exists(mission => mission.id == completedMission || (mission.hardcoreVersion != null && mission.hardcoreVersion.id == completedMission)))
                        {
                            missionPool.finishedMissionIds.Add(completedMission);
                        }
                    }
                }

                // Sets a floor for keys: rewards of type Keys from finished missions (matched by
                // mission id only), minus the unlock prices of opened pools. Example: 30 earned
                // and 10 spent gives 20, so 15 keys become 20 and 25 stay 25.
                int totalPoolUnlockPrice = 0;
                int keysEarned = 0;
                foreach (Serializer.MissionPool missionPool in playerData.missionPools)
                {
                    if (missionPool.lockOpened == true)
                    {
                        totalPoolUnlockPrice += missionPool.unlockPrice;
                    }
                    foreach (int finishedMissionId in missionPool.finishedMissionIds)
                    {
                        foreach (Serializer.Mission mission in missionPool.missions)
                        {
                            if (mission.id == finishedMissionId)
                            {
                                foreach (Serializer.Mission.Reward reward in mission.rewards)
                                {
                                    if (reward.type == Serializer.Mission.RewardType.Keys)
                                    {
                                        keysEarned += reward.value;
                                    }
                                }
                            }
                        }
                    }
                }
                if (playerData.keys < keysEarned - totalPoolUnlockPrice)
                {
                    playerData.keys = keysEarned - totalPoolUnlockPrice;
                }
            }

            
        }, (error) =>
        {
            Debug.Log("Got error retrieving user data:");
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Packs each value into one UTF-16 character, so a list of three IDs becomes a three-character
    /// string. If any conversion throws OverflowException, the whole result is an empty string
    /// rather than a partial one.
    /// </summary>
    private string UShortToString(List<ushort> data)
    {
        string missionString = string.Empty;
        foreach (ushort dataPoint in data)
        {
            try
            {
                char c = Convert.ToChar(dataPoint);
                missionString += c;
            }
            catch (OverflowException)
            {
                Debug.Log(dataPoint + " is outside the range of the Char data type");
                return string.Empty;
            }
        }
        return missionString;
    }

    /// <summary>
    /// Common failure handler for most requests: it reports to GameAnalytics and the log, with no
    /// retry and no change to loginResult or Initialized.
    /// </summary>
    private void ErrorCallback(PlayFabError error)
    {
        AnalyticsController.GameAnalyticsErrorEvent(GAErrorSeverity.Error, "Playfab error\n" + error.Error + "\n" + error.ErrorDetails + "\n" + error.ErrorMessage);
        Debug.Log("#Playfab error: " + error.ErrorMessage);
    }

    /// <summary>
    /// Accepts a null result. Script errors found inside a successful call are only logged and
    /// reported, so callers carry on as if the script succeeded.
    /// </summary>
    private void LogPossibleCloudScriptErrors(string scriptName, ExecuteCloudScriptResult result)
    {
        if (result != null && result.Error != null)
        {
            Debug.Log("Playfab cloudscript: " + scriptName + " error: " + result.Error.Error);
            Debug.Log("Playfab cloudscript: " + scriptName + " error message: " + result.Error.Message);
            Debug.Log("Playfab cloudscript: " + scriptName + " error stacktrace: " + result.Error.StackTrace);
            AnalyticsController.GameAnalyticsErrorEvent(GAErrorSeverity.Error, result.Error.Error + "\n" + result.Error.Message + "\n" + result.Error.StackTrace);
        }
    }
}
