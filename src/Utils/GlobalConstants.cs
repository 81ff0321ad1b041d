namespace Utils
{
	public static class GlobalConstants
	{
		//physics step the scenes run with
		public const float FixedDeltaTime = 0.02f;

		//height of an arena in pixels, the cameras are sized to it
		public const float LevelHeightInPixels = 768f;

		//car handling ratios
		public const float BodyTorqueRatio = 1f;
		public const float BodyRotationSpeedRatio = 1f;
		public const float TyreVelocityRatio = 1f;

		//prize machine
		public const int PRIZE_MACHINE_COST = 500;
		public const int DUPLICATE_COMMON_RARITY_DUST = 10;
		public const int DUPLICATE_RARE_RARITY_DUST = 50;
		public const int DUPLICATE_LEGENDARY_RARITY_DUST = 250;

		//coins for liking the game on facebook
		public const int FBLikeRewardAmount = 100;
	}
}
