using UnityEngine;
using System;

// Positions on Keplerian orbits from elements given at J2000 with rates per Julian century.
// Results are ecliptic coordinates (z to the ecliptic north) in AU, centred on the parent body.
public class OrbitMath {

	const double J2000 = 2451545.0;
	const double Deg2Rad = Math.PI / 180.0;

	public static double calcJulianDate(DateTime date) {
		return UraniaTime.GetJulianDay(date, 0);
	}

	public static Vector3 calc(Body.BodyOrbit orbit, double julianDate) {
		double T = (julianDate - J2000) / 36525.0;
		double e = orbit.e + orbit.de * T;
		// mean anomaly = mean longitude - longitude of perihelion
		double M = Trig.PutIn360Deg((orbit.L + orbit.dL * T) - (orbit.lp + orbit.dlp * T)) * Deg2Rad;
		return calcAtAnomaly(orbit, julianDate, SolveKepler(M, e));
	}

	// Position at the eccentric anomaly E (radians) on the orbit as it is at the Julian date.
	public static Vector3 calcAtAnomaly(Body.BodyOrbit orbit, double julianDate, double E) {
		double T = (julianDate - J2000) / 36525.0;
		double a = orbit.a + orbit.da * T;
		double e = orbit.e + orbit.de * T;
		double i = (orbit.i + orbit.di * T) * Deg2Rad;
		double node = (orbit.node + orbit.dnode * T) * Deg2Rad;
		double w = (orbit.lp + orbit.dlp * T) * Deg2Rad - node; // argument of perihelion

		// in the orbital plane, x towards the perihelion
		double x = a * (Math.Cos(E) - e);
		double y = a * Math.Sqrt(1 - e * e) * Math.Sin(E);

		double cw = Math.Cos(w), sw = Math.Sin(w), cn = Math.Cos(node), sn = Math.Sin(node), ci = Math.Cos(i), si = Math.Sin(i);
		return new Vector3(
			(float)((cw * cn - sw * sn * ci) * x + (-sw * cn - cw * sn * ci) * y),
			(float)((cw * sn + sw * cn * ci) * x + (-sw * sn + cw * cn * ci) * y),
			(float)(sw * si * x + cw * si * y));
	}

	// Kepler's equation M = E - e sin E, solved for E by Newton's method.
	static double SolveKepler(double M, double e) {
		double E = M + e * Math.Sin(M);
		for (int n = 0; n < 30; n++) {
			double dE = (E - e * Math.Sin(E) - M) / (1 - e * Math.Cos(E));
			E -= dE;
			if (Math.Abs(dE) < 1e-12)
				break;
		}
		return E;
	}
}
