namespace QuameLio
{
    /// <summary>
    /// What a debug content button opens or closes for the player.
    /// </summary>
    public enum DebugToolsContentItemType
    {
        CAR,
        HELMET,
        LEVEL,
        MISSION
    }
}
