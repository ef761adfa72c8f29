using UnityEngine;

/// <summary>
/// An entry of the more-apps list
/// </summary>
public class AppItem : MonoBehaviour {
	
	public GameObject lblDownload;
	public dfLabel txtBody;
	public dfLabel txtHeading;
	public string link;
	
	private MoreApps_App app;
	
	public void Set (MoreApps_App app) {
		this.app = app;
		txtHeading.Text = app.title;
		link = app.url;
		gameObject.SetActive(true);
		Translate();
	}
	
	/// <summary>
	/// Opens the app's store link and logs the click with the app's id.
	/// </summary>
	public void OnButtonClick (StandardButton sender) {
		Application.OpenURL(link);
		NativeAPI.LogClickAppItem(app.id);
	}
	
	/// <summary>
	/// The description follows the current language, else English, else stays empty.
	/// </summary>
	public void Translate () {
		UIManager.Translate(lblDownload);
		if (app != null) {
			string text;
			if (!app.description.TryGetValue(PellaVex.Settings.me.language.ToLower(), out text)) {
				app.description.TryGetValue("en", out text);
			}
			txtBody.Text = text ?? string.Empty;
		}
	}
}
