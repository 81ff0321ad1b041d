using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Helpers shared by the Wi-Fi match classes.
/// </summary>
public static class MultiplayerUtilities
{
    /// <summary>
    /// True on a device that joined a host: a client with no server of its own.
    /// </summary>
    public static bool IsClientOnly()
    {
        return NetworkClient.active && !NetworkServer.active;
    }

    /// <summary>
    /// The scene class of the running match, on the object Loader creates, or null outside a match.
    /// </summary>
    public static BaseScene CurrentScene()
    {
        GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
        if (sceneManager == null)
        {
            return null;
        }
        return sceneManager.GetComponent<BaseScene>();
    }
}
