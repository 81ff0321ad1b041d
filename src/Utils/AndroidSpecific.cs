namespace Utils
{
	public static class AndroidSpecific
	{
		/// <summary>
		/// Asks the device whether the app with this package name is installed. Only an Android
		/// device can answer; anywhere else no package is installed.
		/// </summary>
		public static bool IsAndroidPackageInstalled(string packageName)
		{
			return false;
		}
	}
}
