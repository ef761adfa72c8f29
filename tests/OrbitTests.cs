/*
 * Checks the orbit maths against known values. A planet's orbit is read from the solarsystem
 * resource, placed for a Julian date and compared with reference positions. The Julian date and
 * the wrapping of hours are also checked on their own.
 */
using System;
using System.Xml;
using UnityEngine;
using Xunit;

public class OrbitTests
{
	/// <summary>
	/// Parses the whole solarsystem XML on each call and builds the orbit from the orbit child of
	/// the first planet whose tag attribute matches; an unknown tag ends in ArgumentException.
	/// </summary>
	static Body.BodyOrbit ReadOrbit(string tag)
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(Resources.Load<TextAsset>("solarsystem").text);
		foreach (XmlNode planet in xml.GetElementsByTagName("planet"))
			if (planet.Attributes["tag"].Value == tag)
				return new Body.BodyOrbit(planet["orbit"]);
		throw new ArgumentException(tag);
	}

	// Heliocentric ecliptic J2000 positions in AU: a VSOP87A check value for Mercury, JPL Horizons
	// for Earth.
	[Theory]
	[InlineData("mercury", 1899, -0.3897246931, -0.1502242199, 0.0236199373)]
	[InlineData("earth", 2000, -0.1771351, 0.9672416, 0.0)]
	public void PlanetPositionMatchesEphemeris(string tag, int year, double x, double y, double z)
	{
		// A year of 2000 means noon on 1 January 2000; any other year means noon on 31 December
		// 1899.
		DateTime date = year == 2000 ? new DateTime(2000, 1, 1, 12, 0, 0) : new DateTime(1899, 12, 31, 12, 0, 0);
		Vector3 p = OrbitMath.calc(ReadOrbit(tag), OrbitMath.calcJulianDate(date));
		// Each axis may be off by 0.001 AU either way.
		Assert.InRange(p.x, x - 0.001, x + 0.001);
		Assert.InRange(p.y, y - 0.001, y + 0.001);
		Assert.InRange(p.z, z - 0.001, z + 0.001);
	}

	[Fact]
	public void JulianDateOfJ2000()
	{
		Assert.Equal(2451545.0, OrbitMath.calcJulianDate(new DateTime(2000, 1, 1, 12, 0, 0)), 6);
		// Noon on 31 December 1899 is 36525 days before the first date: 2451545 − 36525 = 2415020.
		Assert.Equal(2415020.0, OrbitMath.calcJulianDate(new DateTime(1899, 12, 31, 12, 0, 0)), 6);
	}

	[Theory]
	[InlineData(-1.0, 23.0)]
	[InlineData(25.0, 1.0)]
	public void PutIn24HourWraps(double hours, double expected)
	{
		// −1 hours wraps forward to 23 and 25 hours back to 1.
		Assert.Equal(expected, Trig.PutIn24Hour(hours), 9);
	}
}
