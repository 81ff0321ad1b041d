using UnityEngine;

/// <summary>
/// Marks an arena object that a Wi-Fi match puts on the network: the host spawns it for every device
/// and a client drops its own copy. Tag is the name its prefab is registered under (the ball is
/// "Football").
/// </summary>
public class NetworkTag : MonoBehaviour
{
    public string Tag;
}
