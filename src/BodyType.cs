// None marks the non-bodies (the belt, the solar system); Asteroid covers the belt and Kuiper belt
// objects, whose orbits are drawn apart from the planets'.
public enum BodyType {
	None,
	Star,
	Planet,
	Moon,
	Asteroid
}
