/// <summary>
/// The version of this build, as the store lists it.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.25";
}
