/// <summary>
/// Ad networks; names match the ids of the ad configuration XML, compared without case.
/// </summary>
public enum NativeAdProvider {
	None,
	AdMob,
	Amazon,
	Chartboost,
	Millennial,
	StartApp,
	AppNext
}
