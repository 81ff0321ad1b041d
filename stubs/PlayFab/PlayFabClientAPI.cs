// Stand-in for the PlayFab client SDK (PlayFab): each call is answered by the in-process game server (PlayFabServer) and delivered to its callback on the next frame, as the real service answers asynchronously.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityHost;

namespace PlayFab
{
	public delegate void ErrorCallback(PlayFabError error);

	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	/// <summary>
	/// There are only seven codes here, numbered 0 to 6 in this order; PlayFab's enum has many more
	/// codes with numbers of their own, so a code's int value differs here.
	/// </summary>
	public enum PlayFabErrorCode
	{
		InvalidParams,
		AccountNotFound,
		NotAuthenticated,
		CharacterNotFound,
		ItemNotOwned,
		InvalidReceipt,
		ReceiptAlreadyUsed
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}

	public static class PlayFabClientAPI
	{
		public delegate void ProcessApiCallback<in TResult>(TResult result) where TResult : PlayFabResultCommon;

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, ProcessApiCallback<LoginResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.LoginWithCustomID(request), resultCallback, errorCallback);
		}

		public static void GetAllUsersCharacters(ListUsersCharactersRequest request, ProcessApiCallback<ListUsersCharactersResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.GetAllUsersCharacters(request), resultCallback, errorCallback);
		}

		public static void GrantCharacterToUser(GrantCharacterToUserRequest request, ProcessApiCallback<GrantCharacterToUserResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.GrantCharacterToUser(request), resultCallback, errorCallback);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, ProcessApiCallback<GetUserInventoryResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.GetUserInventory(request), resultCallback, errorCallback);
		}

		public static void GetCharacterInventory(GetCharacterInventoryRequest request, ProcessApiCallback<GetCharacterInventoryResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.GetCharacterInventory(request), resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, ProcessApiCallback<GetUserDataResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.GetUserData(request), resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, ProcessApiCallback<UpdateUserDataResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.UpdateUserData(request), resultCallback, errorCallback);
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, ProcessApiCallback<ExecuteCloudScriptResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.ExecuteCloudScript(request), resultCallback, errorCallback);
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, ProcessApiCallback<ValidateGooglePlayPurchaseResult> resultCallback, ErrorCallback errorCallback)
		{
			Call(() => PlayFabServer.ValidateGooglePlayPurchase(request), resultCallback, errorCallback);
		}

		// The server handles the request now (so calls keep their order); the answer reaches the
		// game on the next frame.
		static void Call<TResult>(Func<TResult> handle, ProcessApiCallback<TResult> resultCallback, ErrorCallback errorCallback) where TResult : PlayFabResultCommon
		{
			TResult result = null;
			PlayFabError error = null;
			try
			{
				result = handle();
			}
			catch (ServerException e)
			{
				error = new PlayFabError();
				error.HttpCode = e.HttpCode;
				// Only 401 is named Unauthorized and every other code is labelled BadRequest;
				// ErrorDetails is never filled.
				error.HttpStatus = e.HttpCode == 401 ? "Unauthorized" : "BadRequest";
				error.Error = e.Code;
				error.ErrorMessage = e.Message;
			}
			Player.AfterFrames(1, () =>
			{
				if (error != null)
				{
					if (errorCallback != null)
					{
						errorCallback(error);
					}
				}
				else if (resultCallback != null)
				{
					resultCallback(result);
				}
			});
		}
	}
}
