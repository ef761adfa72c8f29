// The mode menu's choices; a body's mode is the one its selection switches to.
public enum UIMode {
	Undefined,
	Planets,
	Misc,
	Spacecraft,
	Rockets,
	FreeFlight
}
