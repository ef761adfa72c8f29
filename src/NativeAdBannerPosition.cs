/// <summary>
/// Screen edge a banner sits at.
/// </summary>
public enum NativeAdBannerPosition {
	TOP,
	BOTTOM
}
