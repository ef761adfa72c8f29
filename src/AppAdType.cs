/// <summary>
/// Which app the tools menu advertises.
/// </summary>
public enum AppAdType {
	Default,
	SolarExplorerPro,
	ExoplanetExplorer
}
