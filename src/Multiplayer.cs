using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player of a Wi-Fi match: the lobby gives every device one when the match scene loads. The device
/// that owns it sends its controls to the host (input) and answers the host's round preparation
/// (readyForCars); the host's RPCs on it reach every device.
/// </summary>
public class Multiplayer : NetworkBehaviour
{
    /// <summary>
    /// The player's control, from -1 to 1, as the player's own device reads it.
    /// </summary>
    [SyncVar] public float input;

    /// <summary>
    /// The player's number in the match; the host's player is 1.
    /// </summary>
    [SyncVar] public int playerNumber;

    /// <summary>
    /// Set on the host once the player's device has prepared the round and waits for the cars.
    /// </summary>
    public bool readyForCars;

    private ICarController _localControls;
    private float _sentInput;

    private void Start()
    {
        MyNetworkManager.AddPlayer(this);

        if (isLocalPlayer)
        {
            SingletonBase<GameManager>.Instance.multiplayerSettings.player = this;
            // Each device plays with its own controls, the ones a local player 1 uses.
            _localControls = new HumanController(1);
        }
    }

    private void Update()
    {
        if (_localControls == null)
        {
            return;
        }

        // Only a change of the control is sent to the host.
        float control = _localControls.GetControl();
        if (control != _sentInput)
        {
            _sentInput = control;
            CallCmdSetInput(control);
        }
    }

    private void OnDestroy()
    {
        if (_localControls != null)
        {
            _localControls.Destroy();
            _localControls = null;
        }

        MyNetworkManager.RemovePlayer(this);

        GameManager gman = SingletonBase<GameManager>.Instance;
        if (gman != null && gman.multiplayerSettings != null && gman.multiplayerSettings.player == this)
        {
            gman.multiplayerSettings.player = null;
        }
    }

    [Command]
    public void CmdSetInput(float value)
    {
        Networkinput = value;
    }

    [Command]
    public void CmdReadyForCars()
    {
        readyForCars = true;
    }

    /// <summary>
    /// Sent by the host to a joined player before it spawns the cars of a round: the arena, the cars and
    /// the helmets of players 1 and 2.
    /// </summary>
    [ClientRpc]
    public void RpcPrepareClientForRound(int level, bool demoMode, int p1Car, int p2Car, int p1Helmet, int p2Helmet, bool aiOn)
    {
        // The host holds the round already; the player's own device builds the same one.
        if (isLocalPlayer && MultiplayerUtilities.IsClientOnly())
        {
            GameManager.MatchSettings matchSettings = SingletonBase<GameManager>.Instance.matchSettings;
            matchSettings.level = level;
            matchSettings.demoMode = demoMode;
            matchSettings.p1Car = p1Car;
            matchSettings.p2Car = p2Car;
            matchSettings.p1Helmet = p1Helmet;
            matchSettings.p2Helmet = p2Helmet;
            matchSettings.p1AIOn = aiOn;
            matchSettings.p2AIOn = aiOn;

            BaseScene scene = MultiplayerUtilities.CurrentScene();
            if (scene is MultiplayerFootballScene)
            {
                ((MultiplayerFootballScene)scene).ClientLoadNewLevel();
            }
            else if (scene is MultiplayerScene)
            {
                ((MultiplayerScene)scene).ClientLoadNewLevel();
            }
        }

        // The player's device answers that it waits for the cars. Every device of the match is this
        // process, so the answer is sent from here.
        CallCmdReadyForCars();
    }

    /// <summary>
    /// Sent by the host's player when the host scores a football goal.
    /// </summary>
    [ClientRpc]
    public void RpcFootballGoalScored(int player)
    {
        // The host has scored it already; a client shows it.
        if (!MultiplayerUtilities.IsClientOnly())
        {
            return;
        }

        MultiplayerFootballScene scene = MultiplayerUtilities.CurrentScene() as MultiplayerFootballScene;
        if (scene != null)
        {
            scene.GoalScored(player);
        }
    }

    /// <summary>
    /// Sent by the host's player when a round of a normal match is decided.
    /// </summary>
    [ClientRpc]
    public void RpcPlayerScored(int player, int score, bool playerWon)
    {
        if (!MultiplayerUtilities.IsClientOnly())
        {
            return;
        }

        MultiplayerScene scene = MultiplayerUtilities.CurrentScene() as MultiplayerScene;
        if (scene != null)
        {
            scene.ClientPlayerScored(player, score, playerWon);
        }
    }

    /// Auto-generated UNET functions
    #region UNETFunctionality

    public float Networkinput
    {
        get
        {
            return input;
        }
        set
        {
            // Bit 0 marks input as dirty.
            SetSyncVar<float>(value, ref input, 1u << 0);
        }
    }

    public int NetworkplayerNumber
    {
        get
        {
            return playerNumber;
        }
        set
        {
            // Bit 1 marks playerNumber as dirty.
            SetSyncVar<int>(value, ref playerNumber, 1u << 1);
        }
    }

    // Every device's copy of a player is the one object in this process, so a command runs at once
    // on it and an RPC runs once for all the clients.
    public void CallCmdSetInput(float value)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSetInput called on server.");
            return;
        }
        CmdSetInput(value);
    }

    public void CallCmdReadyForCars()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdReadyForCars called on server.");
            return;
        }
        CmdReadyForCars();
    }

    public void CallRpcPrepareClientForRound(int level, bool demoMode, int p1Car, int p2Car, int p1Helmet, int p2Helmet, bool aiOn)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPrepareClientForRound called on client.");
            return;
        }
        RpcPrepareClientForRound(level, demoMode, p1Car, p2Car, p1Helmet, p2Helmet, aiOn);
    }

    public void CallRpcFootballGoalScored(int player)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcFootballGoalScored called on client.");
            return;
        }
        RpcFootballGoalScored(player);
    }

    public void CallRpcPlayerScored(int player, int score, bool playerWon)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPlayerScored called on client.");
            return;
        }
        RpcPlayerScored(player, score, playerWon);
    }
    #endregion
}
