using UnityEngine;

/// <summary>
/// The Wi-Fi lobby of the menu: its two host buttons, on the car selection that the main menu's
/// Multiplayer button leads to. Each hosts a match of its mode with the cars and arena picked there;
/// a device that joins (`join`) starts it.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildMultiplayerScreens(Transform canvas, MenuHandler handler)
	{
		// The lobby kept from an earlier load of the menu, or this scene's own.
		MyNetworkManager lobby = Object.FindObjectOfType<MyNetworkManager>();
		Transform host = Ui.Rect("Lobby", handler.carSelectionMenuObj.transform).transform;
		Ui.Button<SoundButton>("HostNormal", host, lobby, "HostMatch", GameManager.MultiplayerMode.Normal);
		Ui.Button<SoundButton>("HostFootball", host, lobby, "HostMatch", GameManager.MultiplayerMode.Football);
	}
}
