// Stand-in for the PlayFab service behind the client SDK (the game's title on PlayFab): accounts by custom id, characters, inventories, user data and the title's cloud functions, all kept in <persistentDataPath>/playfab-server.json so a second start sees the same account.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
	// A refused call: what the client's error callback receives.
	internal class ServerException : Exception
	{
		public PlayFabErrorCode Code;
		public int HttpCode;

		public ServerException(PlayFabErrorCode code, int httpCode, string message) : base(message)
		{
			Code = code;
			HttpCode = httpCode;
		}
	}

	// A cloud function that stopped: reported in ExecuteCloudScriptResult.Error, as PlayFab does.
	internal class CloudScriptException : Exception
	{
		public string Error;

		public CloudScriptException(string error, string message) : base(message)
		{
			Error = error;
		}
	}

	internal class ServerItem
	{
		public string ItemId;
		public string ItemInstanceId;
		public string CatalogVersion;
	}

	internal class ServerCharacter
	{
		public string CharacterId;
		public string CharacterType;
		public string CharacterName;
		public List<ServerItem> Inventory = new List<ServerItem>();
	}

	internal class ServerAccount
	{
		public string CustomId;
		public string PlayFabId;
		public List<ServerItem> Inventory = new List<ServerItem>();
		public List<ServerCharacter> Characters = new List<ServerCharacter>();
		public Dictionary<string, string> Data = new Dictionary<string, string>();
	}

	// The whole file. TitleData holds what the title's cloud functions hand out: "campaigns",
	// "missions" and "youtubeVideos" (each absent unless written into the file).
	internal class ServerState
	{
		public long NextId = 1;
		public Dictionary<string, string> TitleData = new Dictionary<string, string>();
		public List<ServerAccount> Accounts = new List<ServerAccount>();
	}

	internal static class PlayFabServer
	{
		// The account this client is logged in as (the session ticket of the real service).
		static string sessionPlayFabId;

		// Player.Reset logs the client out (the file stays).
		static PlayFabServer()
		{
			UnityHost.Player.ResetHooks += () => sessionPlayFabId = null;
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playfab-server.json"); }
		}

		static ServerState Load()
		{
			if (!File.Exists(FilePath))
			{
				return new ServerState();
			}
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.DateParseHandling = DateParseHandling.None;
			ServerState state = JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(FilePath), settings);
			return state ?? new ServerState();
		}

		static void Save(ServerState state)
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(state, Formatting.Indented));
		}

		static string NewId(ServerState state)
		{
			string id = state.NextId.ToString("X16");
			state.NextId++;
			return id;
		}

		static ServerAccount Session(ServerState state)
		{
			ServerAccount account = null;
			if (sessionPlayFabId != null)
			{
				account = state.Accounts.Find(a => a.PlayFabId == sessionPlayFabId);
			}
			if (account == null)
			{
				throw new ServerException(PlayFabErrorCode.NotAuthenticated, 401, "Must be logged in to call this method");
			}
			return account;
		}

		static void Require(object request)
		{
			if (request == null)
			{
				throw new ServerException(PlayFabErrorCode.InvalidParams, 400, "Invalid input parameters: no request");
			}
		}

		static List<ItemInstance> Copy(List<ServerItem> items)
		{
			List<ItemInstance> copy = new List<ItemInstance>();
			foreach (ServerItem item in items)
			{
				// Only ItemId, ItemInstanceId and CatalogVersion are copied; the other
				// ItemInstance fields that the PlayFab service fills in, such as PurchaseDate,
				// stay unset here.
				copy.Add(new ItemInstance { ItemId = item.ItemId, ItemInstanceId = item.ItemInstanceId, CatalogVersion = item.CatalogVersion });
			}
			return copy;
		}

		internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest request)
		{
			Require(request);
			string titleId = string.IsNullOrEmpty(request.TitleId) ? PlayFabSettings.TitleId : request.TitleId;
			if (string.IsNullOrEmpty(titleId))
			{
				throw new ServerException(PlayFabErrorCode.InvalidParams, 400, "Invalid input parameters: TitleId is not set");
			}
			if (string.IsNullOrEmpty(request.CustomId))
			{
				throw new ServerException(PlayFabErrorCode.InvalidParams, 400, "Invalid input parameters: CustomId is empty");
			}
			ServerState state = Load();
			ServerAccount account = state.Accounts.Find(a => a.CustomId == request.CustomId);
			bool created = false;
			if (account == null)
			{
				if (request.CreateAccount != true)
				{
					throw new ServerException(PlayFabErrorCode.AccountNotFound, 400, "User not found");
				}
				account = new ServerAccount();
				account.CustomId = request.CustomId;
				account.PlayFabId = NewId(state);
				state.Accounts.Add(account);
				Save(state);
				created = true;
			}
			sessionPlayFabId = account.PlayFabId;
			// SessionTicket and the other login fields stay unset in this stub; later calls find
			// the account through sessionPlayFabId rather than through a ticket the client sends.
			return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
		}

		internal static ListUsersCharactersResult GetAllUsersCharacters(ListUsersCharactersRequest request)
		{
			Require(request);
			ServerState state = Load();
			ServerAccount account = Session(state);
			if (!string.IsNullOrEmpty(request.PlayFabId))
			{
				account = state.Accounts.Find(a => a.PlayFabId == request.PlayFabId);
				if (account == null)
				{
					throw new ServerException(PlayFabErrorCode.AccountNotFound, 400, "User not found");
				}
			}
			ListUsersCharactersResult result = new ListUsersCharactersResult();
			result.Characters = new List<CharacterResult>();
			foreach (ServerCharacter character in account.Characters)
			{
				// CharacterName is stored but not returned here, while PlayFab's CharacterResult
				// also carries it.
				result.Characters.Add(new CharacterResult { CharacterId = character.CharacterId, CharacterType = character.CharacterType });
			}
			return result;
		}

		// A character is made from a character token in the user's inventory, which it uses up.
		internal static GrantCharacterToUserResult GrantCharacterToUser(GrantCharacterToUserRequest request)
		{
			Require(request);
			ServerState state = Load();
			ServerAccount account = Session(state);
			ServerItem token = account.Inventory.Find(i => i.ItemId == request.ItemId && (string.IsNullOrEmpty(request.CatalogVersion) || i.CatalogVersion == request.CatalogVersion));
			if (token == null)
			{
				throw new ServerException(PlayFabErrorCode.ItemNotOwned, 400, "The user does not own the character item " + request.ItemId);
			}
			account.Inventory.Remove(token);
			ServerCharacter character = new ServerCharacter();
			character.CharacterId = NewId(state);
			character.CharacterType = token.ItemId;
			character.CharacterName = request.CharacterName;
			account.Characters.Add(character);
			Save(state);
			return new GrantCharacterToUserResult { CharacterId = character.CharacterId, CharacterType = character.CharacterType, Result = true };
		}

		internal static GetUserInventoryResult GetUserInventory(GetUserInventoryRequest request)
		{
			Require(request);
			ServerAccount account = Session(Load());
			// VirtualCurrency stays null in this stub; PlayFab also returns the user's virtual
			// currency balances.
			return new GetUserInventoryResult { Inventory = Copy(account.Inventory) };
		}

		internal static GetCharacterInventoryResult GetCharacterInventory(GetCharacterInventoryRequest request)
		{
			Require(request);
			ServerCharacter character = FindCharacter(Session(Load()), request.CharacterId);
			if (character == null)
			{
				throw new ServerException(PlayFabErrorCode.CharacterNotFound, 400, "Character not found: " + request.CharacterId);
			}
			// CharacterId and VirtualCurrency of the result stay unset here, though PlayFab fills
			// them in.
			return new GetCharacterInventoryResult { Inventory = Copy(character.Inventory) };
		}

		static ServerCharacter FindCharacter(ServerAccount account, string characterId)
		{
			return account.Characters.Find(c => c.CharacterId == characterId);
		}

		internal static GetUserDataResult GetUserData(GetUserDataRequest request)
		{
			Require(request);
			ServerState state = Load();
			ServerAccount account = Session(state);
			if (!string.IsNullOrEmpty(request.PlayFabId))
			{
				account = state.Accounts.Find(a => a.PlayFabId == request.PlayFabId);
				if (account == null)
				{
					throw new ServerException(PlayFabErrorCode.AccountNotFound, 400, "User not found");
				}
			}
			GetUserDataResult result = new GetUserDataResult();
			result.Data = new Dictionary<string, UserDataRecord>();
			foreach (KeyValuePair<string, string> entry in account.Data)
			{
				if (request.Keys == null || request.Keys.Contains(entry.Key))
				{
					// Only Value is set: LastUpdated and Permission, which PlayFab also fills in,
					// keep their defaults in this stub.
					result.Data[entry.Key] = new UserDataRecord { Value = entry.Value };
				}
			}
			return result;
		}

		// A null value removes the key, as on PlayFab.
		internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest request)
		{
			Require(request);
			ServerState state = Load();
			ServerAccount account = Session(state);
			// The request's KeysToRemove and Permission are ignored here, though PlayFab honours
			// both.
			if (request.Data != null)
			{
				foreach (KeyValuePair<string, string> entry in request.Data)
				{
					if (entry.Value == null)
					{
						account.Data.Remove(entry.Key);
					}
					else
					{
						account.Data[entry.Key] = entry.Value;
					}
				}
			}
			Save(state);
			return new UpdateUserDataResult();
		}

		// This server validates no receipt: every purchase is refused.
		internal static ValidateGooglePlayPurchaseResult ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request)
		{
			Require(request);
			Session(Load());
			throw new ServerException(PlayFabErrorCode.InvalidReceipt, 400, "Invalid receipt: the purchase could not be validated");
		}

		// The arguments travel as JSON, as they do to PlayFab; the function's outcome (or the
		// error it stopped with) is in the result.
		internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest request)
		{
			Require(request);
			ServerState state = Load();
			ServerAccount account = Session(state);
			JToken args = null;
			if (request.FunctionParameter != null)
			{
				JsonTextReader reader = new JsonTextReader(new StringReader(JsonConvert.SerializeObject(request.FunctionParameter)));
				reader.DateParseHandling = DateParseHandling.None;
				args = JToken.ReadFrom(reader);
			}
			// FunctionName, Logs and the timing fields that PlayFab reports stay unset; only
			// FunctionResult or Error is filled in.
			ExecuteCloudScriptResult result = new ExecuteCloudScriptResult();
			try
			{
				result.FunctionResult = Run(request.FunctionName, args, state, account);
				Save(state);
			}
			catch (CloudScriptException e)
			{
				result.Error = new ScriptExecutionError { Error = e.Error, Message = e.Message, StackTrace = "at " + request.FunctionName + " (cloud function)" };
			}
			return result;
		}

		static JsonObject Run(string name, JToken args, ServerState state, ServerAccount account)
		{
			switch (name)
			{
				case "giveCharacters":
					return GiveCharacters(args, state, account);
				case "giveItemsToCharacter":
					return GiveItemsToCharacter(args, state, account);
				case "removeItemsFromPlayer":
					return RemoveItemsFromPlayer(args, account);
				case "activeCampaigns":
					return TitleValue(state, "campaigns");
				case "dailyMissions":
					return TitleValue(state, "missions");
				case "youtubeContent":
					return TitleValue(state, "youtubeVideos");
			}
			throw new CloudScriptException("CloudScriptNotFound", "No function named " + name + " was found to execute");
		}

		static List<string> Strings(JToken args, string name)
		{
			JArray array = args == null || args.Type != JTokenType.Object ? null : args[name] as JArray;
			if (array == null)
			{
				throw new CloudScriptException("JavascriptException", "TypeError: args." + name + " is not an array");
			}
			List<string> values = new List<string>();
			foreach (JToken value in array)
			{
				values.Add((string)value);
			}
			return values;
		}

		static string Text(JToken args, string name)
		{
			JToken value = args == null || args.Type != JTokenType.Object ? null : args[name];
			if (value == null || value.Type != JTokenType.String)
			{
				throw new CloudScriptException("JavascriptException", "TypeError: args." + name + " is not a string");
			}
			return (string)value;
		}

		// Puts a character token (catalog "Characters") in the user's inventory for each type named.
		static JsonObject GiveCharacters(JToken args, ServerState state, ServerAccount account)
		{
			List<string> characters = Strings(args, "characters");
			foreach (string itemId in characters)
			{
				account.Inventory.Add(new ServerItem { ItemId = itemId, ItemInstanceId = NewId(state), CatalogVersion = "Characters" });
			}
			JsonObject result = new JsonObject();
			result["successful"] = "true";
			return result;
		}

		// Adds the items to the character's inventory, one new instance each (an item the
		// character has already is added again).
		static JsonObject GiveItemsToCharacter(JToken args, ServerState state, ServerAccount account)
		{
			string catalog = Text(args, "catalog");
			string characterId = Text(args, "charid");
			List<string> items = Strings(args, "items");
			ServerCharacter character = FindCharacter(account, characterId);
			if (character == null)
			{
				throw new CloudScriptException("CloudScriptAPIRequestError", "The script called a PlayFab API, which returned an error: CharacterNotFound " + characterId);
			}
			foreach (string itemId in items)
			{
				character.Inventory.Add(new ServerItem { ItemId = itemId, ItemInstanceId = NewId(state), CatalogVersion = catalog });
			}
			JsonObject result = new JsonObject();
			result["successful"] = "true";
			return result;
		}

		// Removes the user's item instances named by ItemInstanceId; unknown ids are skipped.
		static JsonObject RemoveItemsFromPlayer(JToken args, ServerAccount account)
		{
			List<string> instanceIds = Strings(args, "items");
			int removed = account.Inventory.RemoveAll(i => instanceIds.Contains(i.ItemInstanceId));
			JsonObject result = new JsonObject();
			result["removed"] = removed.ToString();
			return result;
		}

		// The title's published value under that name, or an empty object when it has none.
		static JsonObject TitleValue(ServerState state, string key)
		{
			JsonObject result = new JsonObject();
			string value;
			if (state.TitleData.TryGetValue(key, out value) && value != null)
			{
				result[key] = value;
			}
			return result;
		}
	}
}
