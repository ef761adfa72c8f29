// Simulation speed steps; the speed slider's value divided by ten, realtime in the middle.
public enum SimSpeed {
	MinusThreeMonths,
	MinusFourWeeks,
	MinusOneWeek,
	MinusOneDay,
	MinusOneHour,
	Realtime,
	OneHour,
	OneDay,
	OneWeek,
	FourWeeks,
	ThreeMonths
}
