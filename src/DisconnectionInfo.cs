/*
 * Carries a multiplayer error together with whether this side hosted and whether it left itself.
 */
using System;
using UnityEngine;

using Object = System.Object;

public struct DisconnectionInfo
{
    public MultiplayerErrors error;
    public bool wasHost;
    public bool disconnectedMyself;
}
