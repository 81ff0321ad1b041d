/// <summary>
/// Properties an object can carry in its PropertyList, read by the things it touches (a blade cuts
/// the pumpkin spider).
/// </summary>
public enum GameObjectProperties
{
    Blade
}
