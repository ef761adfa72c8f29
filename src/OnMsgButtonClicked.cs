/// <summary>
/// Called when a message box button is clicked.
/// </summary>
public delegate void OnMsgButtonClicked();
