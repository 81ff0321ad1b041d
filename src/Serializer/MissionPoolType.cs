namespace Serializer
{
	/// <summary>
	/// The stadiums; the numbers are the ones the stadium achievements count.
	/// </summary>
	public enum MissionPoolType
	{
		ClassicStadium,
		AliensStadium,
		MotordromeStadium,
		HalloweenStadium,
		ChristmasStadium,
		DinosaursStadium,
		RobotsStadium
	}
}
