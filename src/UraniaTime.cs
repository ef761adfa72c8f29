using UnityEngine;
using System;

public class UraniaTime {

	/// <summary>
	/// Positive zones are east of Greenwich, so UT is earlier than zone time; e.g. 12:00 in zone +2
	/// gives 10:00 UT. Whole hours only.
	/// </summary>
	public static DateTime CalcUTFromZT(DateTime dDate, int iZone) {
		// convert the Standard (civil) date/time to UTC (Universal Time Coordinated) at Greenwich
		if (iZone >= 0)
			return dDate.Subtract(new TimeSpan(iZone, 0, 0));
		else
			return dDate.AddHours(Math.Abs(iZone));
	}
	/// <summary>
	/// Inverse of CalcUTFromZT; e.g. 10:00 UT in zone -5 gives 05:00.
	/// </summary>
	public static DateTime CalcZTFromUT(DateTime dDate, int iZone) {
		// convert the UTC (Universal Time Coordinated) at Greenwich to the Standard (civil) date/time
		if (iZone >= 0)
			return dDate.AddHours(iZone);
		else
			return dDate.Subtract(new TimeSpan(Math.Abs(iZone), 0, 0));
	}
	public static DateTime CalcLMTFromUT(DateTime dDate, Double fLong) {
		// compute the local mean time from Universal time and longitude
		bool bAdd = false;

		// Only TimeOfDay of the offset is used, so offsets of 24 hours or more (longitude beyond
		// ±360) wrap and lose whole days.
		DateTime dDateT = ConvLongToTime(fLong, out bAdd);
		// East longitude (bAdd true) is ahead of Greenwich; e.g. 15 degrees east adds 60 minutes.
		if (bAdd)
			dDate = dDate.Add(dDateT.TimeOfDay);
		else
			dDate = dDate.Subtract(dDateT.TimeOfDay);
		return dDate;
	}
	public static DateTime CalcLMTFromZT(DateTime dDate, Double fLong, int iZone) {
		// compute the local mean time from Zone time and longitude
		return CalcLMTFromUT(CalcUTFromZT(dDate, iZone), fLong);
	}
	public static DateTime CalcUTFromLMT(DateTime dDate, Double fLong) {
		// compute the universal time from the local mean time and longitude
		bool bAdd = false;

		DateTime dDateT = ConvLongToTime(fLong, out bAdd);
		// Reverses CalcLMTFromUT: east longitude is subtracted here.
		if (bAdd)
			dDate = dDate.Subtract(dDateT.TimeOfDay);
		else
			dDate = dDate.Add(dDateT.TimeOfDay);
		return dDate;
	}
	public static DateTime CalcLSTFromUT(DateTime dDate, Double fLong) {
		// compute the local sidereal time from Universal time and longitude --> returns time (24 format)
		Double dTime, dTimeOut;
		bool bAdd = false;

		// The GST result carries only a time of day on the default date, so only its decimal hours
		// are meaningful.
		dTime = ConvTimeToDec(CalcGSTFromUT(dDate));
		Double dLongTime = ConvTimeToDec(ConvLongToTime(fLong, out bAdd));
		if (bAdd)
			dTimeOut = dTime + dLongTime;
		else
			dTimeOut = dTime - dLongTime;
		// Wraps into 0..24; exactly 24.0 is left as is, and ConvDecToTime turns it into
		// midnight of the next default day.
		while (dTimeOut > 24.0D)
			dTimeOut -= 24.0D;
		while (dTimeOut < 0.0D)
			dTimeOut += 24.0D;
		return ConvDecToTime(dTimeOut);
	}
	public static DateTime CalcLSTFromZT(DateTime dDate, Double fLong, int iZone) {
		// computes the local sidereal time from Zone time and longitude
		return CalcLSTFromUT(CalcUTFromZT(dDate, iZone), fLong);
	}
	/// <summary>
	/// dDate supplies the sidereal time of day and dCalDate the calendar day; the result keeps only
	/// a time of day on the default date.
	/// </summary>
	public static DateTime CalcUTFromLST(DateTime dDate, DateTime dCalDate, Double fLong) {
		// compute the Universal time from the local sidereal time and longitude

		Double dTime;
		bool bAdd = false;

		dTime = ConvTimeToDec(CalcUTFromGST(dDate, dCalDate));
		Double dLongTime = ConvTimeToDec(ConvLongToTime(fLong, out bAdd));
		if (bAdd)
			dTime -= dLongTime;
		else
			dTime += dLongTime;

		dTime = Trig.PutIn24Hour(dTime);
		return ConvDecToTime(dTime);
	}
	public static DateTime CalcUTFromGST(DateTime dGSTDate, DateTime dCalDate) {
		// compute the Universal Time from the Greenwich sidereal time

		Double dTime, dJD, T0, dT;
		DateTime dDate;
		bool bAddDay = false;

		// Sidereal time at 0h UT of dCalDate; the time of day in dCalDate is ignored.
		dJD = GetJulianDay(dCalDate.Date, 0);
		dT = dJD - 2451545.0D;
		T0 = dT / 36525.0D;
		// T0 counts Julian centuries of 36525 days from JD 2451545.0; the result is GST at 0h UT
		// in hours before wrapping.
		dTime = 6.697374558D + (2400.051336D * T0) + (0.000025862D * T0 * T0);
		dTime = Trig.PutIn24Hour(dTime);

		dDate = dGSTDate;
		dTime = ConvTimeToDec(dDate) - dTime;

		// A difference above 24 moves the result one day later after scaling; one below 0 is
		// wrapped, as that time falls later on the same calendar day.
		while (dTime > 24) {
			dTime -= 24;
			bAddDay = true;
		}
		while (dTime < 0) {
			dTime += 24;
		}
		// Converts sidereal hours to mean solar hours; e.g. 12 sidereal hours are about 11.967 UT
		// hours.
		dTime *= 0.9972695663D;
		dDate = dCalDate.Date;
		dDate = dDate.AddHours(dTime);

		if (bAddDay)
			dDate = dDate.AddDays(1);
		return dDate;
	}
	public static DateTime CalcUTFromGSTMod(DateTime dGSTDate, DateTime dCalDate) {
		// compute the Universal Time from the Greenwich sidereal time

		double dTime, dJD, T0, dT;
		DateTime dDate;
		bool bAddDay = false;

		dJD = GetJulianDay(dCalDate.Date, 0);
		dT = dJD - 2451545.0D;
		T0 = dT / 36525.0D;
		dTime = 6.697374558 + (2400.051336 * T0) + (0.000025862 * T0 * T0);
		dTime = Trig.PutIn24Hour(dTime);

		dDate = dGSTDate;
		dTime = ConvTimeToDec(dDate) - dTime;

		while (dTime > 24)
		{
			dTime -= 24;
			bAddDay = true;
		}
		while (dTime < 0)
		{
			dTime += 24;
		}

		// Differs from CalcUTFromGST only here: the difference is not scaled from sidereal to
		// solar hours.
		dDate = dCalDate.Date;
		dDate = dDate.AddHours(dTime);

		if (bAddDay)
			dDate = dDate.AddDays(1);
		return dDate;
	}
	public static DateTime CalcGSTFromUT(DateTime dDate) {
		// compute the Greenwich sidereal time from Universal time
		double dJD, dT0, dT, dTime;

		dJD = GetJulianDay(dDate.Date, 0);
		dT0 = dJD - 2451545.0D;
		dT = dT0 / 36525.0D;
		dTime = 6.697374558 + (2400.051336 * dT) + (0.000025862 * dT * dT);
		dTime = Trig.PutIn24Hour(dTime);

		double dTimeT;

		dTimeT = ConvTimeToDec(dDate);
		// Solar hours elapsed since 0h UT become sidereal hours; e.g. 12.0 h gives about 12.0329
		// h.
		dTimeT *= 1.002737909D;

		double dTime2 = dTimeT + dTime;

		// Only values above 24 are wrapped; the sum is never negative, since both parts are
		// non-negative.
		while (dTime2 > 24.0D)
			dTime2 -= 24.0D;
		return ConvDecToTime(dTime2);
	}
	public static DateTime CalcGSTFromZT(DateTime dDate, int iZone) {
		// computes the Greenwich Sidereal time from Zone time
		return CalcGSTFromUT(CalcUTFromZT(dDate, iZone));
	}
	public static DateTime ConvLongToTime(Double fLong, out bool bAdd) {
		// convert longitude to a time offset (4 minutes per degree of longitude)
		Double fMins;
		DateTime dDateT;

		// 4 minutes per degree; e.g. -75 degrees gives 300 minutes and bAdd false (west).
		fMins = fLong * 4;
		if (fMins < 0)
			bAdd = false;
		else
			bAdd = true;
		fMins = Math.Abs(fMins);
		// The offset is carried as a time of day on the default DateTime, so callers read it with
		// TimeOfDay or ConvTimeToDec.
		dDateT = new DateTime();
		dDateT = dDateT.AddMinutes(fMins);
		return dDateT;
	}
	public static Double GetJulianDay(DateTime dDate, int iZone) {
		// calcuate the time and return the Julian
		double fJulian;
		Double fYear, fMonth, fDay, fHour, fMinutes, fSec;
		Double fHourT, fMin, fJULt, fA, fB;

		// Converts to UT first; callers pass zone 0 when dDate is already UT. Milliseconds are
		// dropped.
		dDate = CalcUTFromZT(dDate, iZone);

		fYear = dDate.Year;
		fMonth = dDate.Month;
		fDay = dDate.Day;
		fHour = dDate.Hour;
		fMinutes = dDate.Minute;
		fSec = dDate.Second;

		fHourT = fDay + ((fHour + ((fMinutes + (fSec / 60)) / 60)) / 24);
		// fMin turns the Gregorian correction fB on for years from 1582 on; earlier years are
		// treated as Julian calendar dates.
		if (fYear < 1582)
			fMin = 0;
		else
			fMin = 1;
		// January and February count as months 13 and 14 of the previous year, so the leap day
		// falls at the end of the counted year.
		if ((fMonth == 1) || (fMonth == 2)) {
			fYear--;
			fMonth += 12;
		}
		fA = (long)Math.Floor(fYear / 100);
		fB = (2 - fA + (long)Math.Floor(fA / 4)) * fMin;
		if (fYear < 0)
			fJULt = (int)Math.Floor((365.25 * fYear) - 0.75);
		else
			fJULt = (int)Math.Floor(365.25 * fYear);
		double fK = (int)Math.Floor(30.6001 * (fMonth + 1));
		fJulian = fB + fJULt + fK + 1720994.5;
		fJulian += fHourT;

		return fJulian;
	}
	public static DateTime getDateFromJD(Double fJD, int iZone) {
		// Julian days begin at noon, so the half day is added before splitting into day number and
		// fraction.
		fJD += 0.5D;

		DateTime dDate;
		int Z, A, alpha, B, C, D, E, F, G, H, M;
		double F1;

		Z = (int)Math.Floor(fJD);
		F1 = fJD - Z;

		// 2299160 marks the switch to Gregorian day numbering; lower day numbers are read as
		// Julian calendar dates.
		if (Z > 2299160) {
			alpha = (int)Math.Floor(((Z - 1867216.25) / 36524.25));
			A = Z + 1 + alpha - (int)(Math.Floor((double)(alpha / 4)));
		}
		else {
			alpha = 0;
			A = Z;
		}

		int B1 = A + 1524;
		C = (int)Math.Floor((B1 - 122.1) / 365.25);
		D = (int)Math.Floor(365.25 * C);
		E = (int)Math.Floor((B1 - D) / 30.6001);
		F1 = B1 - D + F1 - (long)Math.Floor(30.6001 * E);
		D = (int)Math.Floor(F1);
		F1 = (F1 - D) * 24;
		H = (int)Math.Floor(F1);
		F1 = (F1 - H) * 60;
		F = (int)Math.Floor(F1);
		F1 = (F1 - F) * 60;
		G = (int)Math.Floor(F1);

		if (E < 13.5D)
			M = E - 1;
		else
			M = E - 13;

		if (M > 2.5D)
			B = (int)Math.Floor(C - 4716.0D);
		else
			B = (int)Math.Floor(C - 4715.0D);

		// DateTime cannot hold years below 1, so earlier Julian days throw here.
		dDate = new DateTime(B, M, D, H, F, G);

		dDate = CalcZTFromUT(dDate, iZone);

		return dDate;
	}
	public static Double ConvTimeToDec(DateTime dDate) {
		// convert DateTime time to decimalized time [10:25:00 = 10.416666666666666666666666666667 (24 format)]
		Double dTime;

		dTime = dDate.Hour + (dDate.Minute / 60D) + (dDate.Second / 60D / 60D) + (dDate.Millisecond / 60d / 60d / 1000d);

		return dTime;
	}
	public static DateTime ConvDecToTime(Double fTime) {
		// convert decimalized time to DataTime Time
		DateTime dDate;

		dDate = new DateTime();
		dDate = dDate.AddHours(fTime);
		return dDate;
	}
	/// <summary>
	/// Truncates toward zero in both directions, so -1.5 days gives -1, not -2.
	/// </summary>
	public static long GetDaysBetween(DateTime dDate, DateTime dSecDate) {
		// gets the number of days between the two dates
		Double fDays;

		Double fDay = GetJulianDay(dDate, 0);
		Double fSecDay = GetJulianDay(dSecDate, 0);
		fDays = fDay - fSecDay;
		if (fDays >= 0)
			fDays = (long)Math.Floor(fDays);
		else
			fDays = (0 - (long)Math.Floor(Math.Abs(fDays)));
		return (long)Math.Floor(fDays);
	}
	/// <summary>
	/// February is always 28; months outside 1..12 give 0.
	/// </summary>
	public static int DaysInMonth(int iMonth) {
		// returns the number of days in a month (do not need to check for leap year)
		if (iMonth == 1)
			return 31;
		else if (iMonth == 2)
			return 28;
		if (iMonth == 3)
			return 31;
		else if (iMonth == 4)
			return 30;
		if (iMonth == 5)
			return 31;
		else if (iMonth == 6)
			return 30;
		if (iMonth == 7)
			return 31;
		else if (iMonth == 8)
			return 31;
		if (iMonth == 9)
			return 30;
		else if (iMonth == 10)
			return 31;
		if (iMonth == 11)
			return 30;
		else if (iMonth == 12)
			return 31;
		else
			return 0;
	}
	/// <summary>
	/// The year start is 1 January at midnight, so a time later in the day doesn't add a day; 1
	/// January gives 1.
	/// </summary>
	public static long GetDayOfYear(DateTime dDate) {
		// Returns what day in the year the DateTime date is
		DateTime dDateYear = new DateTime(dDate.Year, 1, 1);
		return GetDaysBetween(dDate, dDateYear) + 1;
	}
	public static int GetDayOfWeek(DateTime dDate) {
		// returns the day of the week
		// 0: Sunday
		// 1: Monday
		// 2: Tuesday
		// 3: Wednesday
		// 4: Thursday
		// 5: Friday
		// 6: Saturday

		double fNumDays = 0;
		int iDay = -1;

		// JD at midnight + 1.5, mod 7, gives 0 for Sunday; the time of day is left out, so an
		// afternoon stays on its day. Assumes a date that doesn't make the JD negative.
		fNumDays = GetJulianDay(dDate.Date, 0);
		fNumDays += 1.5D;
		iDay = (int)Math.Round(fNumDays) % 7;

		return iDay;
	}
	/// <summary>
	/// Mode 0 uses the plain every-fourth-year rule; any other value uses the Gregorian rule with
	/// the century exceptions.
	/// </summary>
	public static bool IsLeapYear(int iYear, int iCalendar) {
		// determines if the specified year is a leap year
		// 0: calendar year
		// 1: civil year

		if (iCalendar == 0) {
			if (iYear % 4 == 0)
				return true;
			else
				return false;
		}
		else if (iYear % 4 == 0) {
			if ((iYear % 100 != 0) || (iYear % 400 == 0))
				return true;
		}
		return false;
	}
	public static string DayName(int iDay) {
		// returns the day of the week from the specified days 
		// iDay
		// 0 Sunday
		// 1 Monday	
		// 2 Tuesday
		// 3 Wednesday
		// 4 Thursday
		// 5 Friday
		// 6 Saturday

		string sDay = string.Empty;
		if (iDay == 0)
			sDay = "Sunday";
		else if (iDay == 1)
			sDay = "Monday";
		else if (iDay == 2)
			sDay = "Tuesday";
		else if (iDay == 3)
			sDay = "Wednesday";
		else if (iDay == 4)
			sDay = "Thursday";
		else if (iDay == 5)
			sDay = "Friday";
		else if (iDay == 6)
			sDay = "Saturday";

		return sDay;
	}
	public static string MonthName(int iMonth, int iFormat) {
		// returns the name of the month
		// iFormat
		// 0 = September
		// 1 = Sep
		// 2 = S

		string sMonth = string.Empty;
		if (iMonth == 1)
			sMonth = "January";
		else if (iMonth == 2)
			sMonth = "February";
		else if (iMonth == 3)
			sMonth = "March";
		else if (iMonth == 4)
			sMonth = "April";
		else if (iMonth == 5)
			sMonth = "May";
		else if (iMonth == 6)
			sMonth = "June";
		else if (iMonth == 7)
			sMonth = "July";
		else if (iMonth == 8)
			sMonth = "August";
		else if (iMonth == 9)
			sMonth = "September";
		else if (iMonth == 10)
			sMonth = "October";
		else if (iMonth == 11)
			sMonth = "November";
		else if (iMonth == 12)
			sMonth = "December";
		// The month text is cut after lookup; a month outside 1..12 leaves an empty string, and
		// Substring then throws for formats 1 and 2.
		if (iFormat == 1)
			sMonth = sMonth.Substring(0, 3);
		else if (iFormat == 2)
			sMonth = sMonth.Substring(0, 1);

		return sMonth;
	}
}
