using System;
using UnityEngine.SceneManagement;
using UnityHost;

/// <summary>
/// The start. Unity would load the first scene and run the player; here the host registers the
/// builders of the two scenes the game loads ("Menu" and "Game"), starts the stand-ins of the
/// servers the game calls by address (unless a setting already names a server), loads "Menu" and
/// runs the player loop on the lines typed on standard input.
/// </summary>
public static class Program
{
	static Servers.NtpServer _ntpServer;
	static Servers.WebServer _webServer;

	public static int Main(string[] args)
	{
		Boot();
		Player.Run(Console.In);
		return 0;
	}

	/// <summary>
	/// Everything the host does before the first typed line; the tests start the game with it too.
	/// </summary>
	public static void Boot()
	{
		StartServers();
		SetLayerNames();
		Player.RegisterScene("Menu", MenuScene.Build);
		Player.RegisterScene("Game", GameScene.Build);
		SceneManager.LoadScene("Menu");
		// A player shows its first frame before any touch can reach it.
		Player.RunFrames(1);
	}

	// The layers of the project's settings, by the numbers the prefabs use.
	static void SetLayerNames()
	{
		UnityEngine.LayerMask.SetLayerName(4, "Water");
		UnityEngine.LayerMask.SetLayerName(9, "Cars");
		UnityEngine.LayerMask.SetLayerName(10, "Helmets");
		UnityEngine.LayerMask.SetLayerName(11, "FloatingVehicle");
		UnityEngine.LayerMask.SetLayerName(12, "Football");
	}

	static void StartServers()
	{
		if (_ntpServer == null && Environment.GetEnvironmentVariable("NTP_SERVER") == null)
		{
			_ntpServer = new Servers.NtpServer();
			int port = _ntpServer.Start(0);
			Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1");
			Environment.SetEnvironmentVariable("NTP_PORT", port.ToString());
		}
		if (_webServer == null && Environment.GetEnvironmentVariable("GEO_LOCATION_URL") == null && Environment.GetEnvironmentVariable("STORE_PAGE_URL") == null)
		{
			_webServer = new Servers.WebServer();
			_webServer.Start(0);
			Environment.SetEnvironmentVariable("GEO_LOCATION_URL", _webServer.GeoLocationUrl);
			Environment.SetEnvironmentVariable("STORE_PAGE_URL", _webServer.StorePageUrl);
		}
	}
}
