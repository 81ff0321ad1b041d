using System.Collections;
using UnityEngine.Networking;

public partial class MultiplayerFootballScene
{
    private IEnumerator WaitForPlayersAndRetry()
    {
        // Only the host restarts the match; a client gets the new round from the host's RPCs.
        if (!NetworkServer.active)
        {
            yield break;
        }
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        base.Retry();
    }

    public override void Back()
    {
        // Leaving the match ends the Wi-Fi session.
        if (NetworkServer.active)
        {
            NetworkManager.singleton.StopHost();
        }
        base.Back();
    }
}
