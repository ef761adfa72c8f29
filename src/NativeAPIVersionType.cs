/// <summary>
/// The edition of a build: lite, unlocked by in-app purchase, or full.
/// </summary>
public enum NativeAPIVersionType {
	Lite,
	IAP,
	Full
}
