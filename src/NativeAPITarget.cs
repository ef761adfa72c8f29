/// <summary>
/// The store or platform a build is made for.
/// </summary>
public enum NativeAPITarget {
	GooglePlay,
	Android,
	Amazon,
	iOS,
	SlideMe,
	GetJar,
	Mobango,
	Windows
}
