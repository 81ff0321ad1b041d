/// <summary>
/// Drives a car in a Wi-Fi match by the input its network player sends.
/// </summary>
public class MultiplayerController : ICarController
{
    private Multiplayer _multiplayer;

    public MultiplayerController(Multiplayer multiplayer)
    {
        _multiplayer = multiplayer;
    }

    public float GetControl()
    {
        // A player who has left drives no more.
        if (_multiplayer == null)
        {
            return 0f;
        }

        // A joined device shows the arena mirrored, so its input turns the other way on the host, the
        // same way CarBehavior reads it on a client.
        if (_multiplayer.playerNumber != 1)
        {
            return -_multiplayer.input;
        }
        return _multiplayer.input;
    }

    public void Destroy()
    {
        _multiplayer = null;
    }
}
