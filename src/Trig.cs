public class Trig {

	// Wraps hours into 0..24, e.g. -1 gives 23 and 25 gives 1.
	public static double PutIn24Hour(double hours) {
		return PutInRange(hours, 24.0);
	}

	public static double PutIn360Deg(double degrees) {
		return PutInRange(degrees, 360.0);
	}

	static double PutInRange(double value, double range) {
		value %= range;
		return value < 0 ? value + range : value;
	}
}
