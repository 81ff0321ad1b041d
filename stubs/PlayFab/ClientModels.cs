// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels): the fields the game sets and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	/// <summary>
	/// The models hold only the fields that are set or read here; PlayFab's models have many more,
	/// such as LoginResult's SessionTicket and ItemInstance's DisplayName, which are absent here.
	/// </summary>
	public class PlayFabRequestCommon
	{
	}

	public class PlayFabResultCommon
	{
	}

	public class LoginWithCustomIDRequest : PlayFabRequestCommon
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class ListUsersCharactersRequest : PlayFabRequestCommon
	{
		public string PlayFabId;
	}

	public class ListUsersCharactersResult : PlayFabResultCommon
	{
		public List<CharacterResult> Characters;
	}

	public class CharacterResult
	{
		public string CharacterId;
		public string CharacterType;
	}

	public class GrantCharacterToUserRequest : PlayFabRequestCommon
	{
		public string CatalogVersion;
		public string ItemId;
		public string CharacterName;
	}

	public class GrantCharacterToUserResult : PlayFabResultCommon
	{
		public string CharacterId;
		public string CharacterType;
		public bool Result;
	}

	public class GetUserInventoryRequest : PlayFabRequestCommon
	{
	}

	public class GetUserInventoryResult : PlayFabResultCommon
	{
		public List<ItemInstance> Inventory;
	}

	public class GetCharacterInventoryRequest : PlayFabRequestCommon
	{
		public string CharacterId;
		public string CatalogVersion;
	}

	public class GetCharacterInventoryResult : PlayFabResultCommon
	{
		public List<ItemInstance> Inventory;
	}

	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
		public string CatalogVersion;
	}

	public class GetUserDataRequest : PlayFabRequestCommon
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult : PlayFabResultCommon
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class UpdateUserDataRequest : PlayFabRequestCommon
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult : PlayFabResultCommon
	{
	}

	public class ExecuteCloudScriptRequest : PlayFabRequestCommon
	{
		public string FunctionName;
		public object FunctionParameter;
		public bool? GeneratePlayStreamEvent;
	}

	public class ExecuteCloudScriptResult : PlayFabResultCommon
	{
		public object FunctionResult;
		public ScriptExecutionError Error;
	}

	public class ScriptExecutionError
	{
		public string Error;
		public string Message;
		public string StackTrace;
	}

	public class ValidateGooglePlayPurchaseRequest : PlayFabRequestCommon
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
	{
	}
}
