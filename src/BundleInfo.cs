/// <summary>
/// Holds fixed build metadata strings (version, display name and package identifiers) that are
/// readable anywhere without an instance.
/// </summary>
public static class BundleInfo
{
	public static readonly string bundleVersion = "2.7.5";

	public static readonly string productName = "Solar Explorer HD Pro";

	public static readonly string bundleIdentifier = "solarexplorer.ralvevel.org";

	public static readonly string iPhoneBundleIdentifier = "solarexplorer.ralvevel.org";
}
