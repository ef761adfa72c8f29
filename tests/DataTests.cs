/*
 * Checks the language tables, the RSS feed parser and the more-apps list parser by calling them
 * directly and asserting on the parsed values. Both parsers are expected to throw XmlException on
 * a truncated document.
 */
using System;
using System.Xml;
using Xunit;

public class DataTests
{
	[Fact]
	public void LanguageReadsItsFileAndMarksMissingKeys()
	{
		Language.SwitchLanguage("DE");
		Assert.Equal("DE", Language.current);
		Assert.True(Language.Has("earth"));
		Assert.Equal("Erde", Language.Get("earth"));
		Assert.False(Language.Has("nosuchkey"));
		// A missing key comes back wrapped in #!# markers, not as null or an exception.
		Assert.Equal("#!#nosuchkey#!#", Language.Get("nosuchkey"));

		// A language without a file has no entries, so the language menu leaves it out.
		Language.SwitchLanguage("FR");
		Assert.Equal("#!#languagefont#!#", Language.Get("languagefont"));
		Language.SwitchLanguage("EN");
		Assert.Equal("Sun", Language.Get("sol"));
	}

	[Fact]
	public void EveryMonthNameIsAKey()
	{
		foreach (string code in new[] { "EN", "DE" })
		{
			Language.SwitchLanguage(code);
			for (int m = 1; m <= 12; m++)
				Assert.True(Language.Has(new DateTime(2000, m, 1).ToString("MMMM").ToLower()));
		}
	}

	[Fact]
	public void FeedParsesRssItemsAsPlainText()
	{
		Feed feed = new Feed();
		feed.Parse("<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>News</title>" +
			"<item><title>Comet &amp; moon</title><link>http://a.example/1</link>" +
			"<description><![CDATA[<p>A comet passes&#8230;</p>]]></description></item>" +
			"<item><title>Second</title><link>http://a.example/2</link></item></channel></rss>");

		Assert.Equal(2, feed.feedData.Count);
		Assert.Equal("Comet & moon", feed.feedData[0].title);
		// The CDATA description loses its p tags, and the entity &#8230; becomes the ellipsis
		// character.
		Assert.Equal("A comet passes\u2026", feed.feedData[0].description);
		Assert.Equal("http://a.example/1", feed.feedData[0].link);
		// An item without a description gets an empty string, not null.
		Assert.Equal(string.Empty, feed.feedData[1].description);
		Assert.Throws<XmlException>(() => feed.Parse("<rss><channel>"));
	}

	[Fact]
	public void MoreAppsParsesAppsAndFindsById()
	{
		MoreApps list = new MoreApps("<apps>" +
			"<app id=\"Org.Example.GravitySim\" title=\"Gravity\" url=\"http://s.example/g\" icon=\"http://s.example/g.png\" featured=\"true\">" +
			"<description lang=\"EN\"> Orbits </description><description lang=\"de\">Bahnen</description></app>" +
			"<app id=\"org.example.other\" title=\"Other\" /></apps>", false);

		Assert.Equal(2, list.apps.Count);
		// The lookup ignores case: the id was given as Org.Example.GravitySim.
		MoreApps_App app = list.FindById("org.example.gravitysim");
		Assert.True(app.featured);
		Assert.Equal("http://s.example/g", app.url);
		// Description keys are lower-cased (EN becomes en) and their values trimmed.
		Assert.Equal("Orbits", app.description["en"]);
		Assert.Equal("Bahnen", app.description["de"]);
		// The icon path is named after the lower-cased id.
		Assert.EndsWith("org.example.gravitysim.png", app.pathIcon);
		Assert.False(list.FindById("org.example.other").featured);
		Assert.Null(list.FindById("org.example.none"));
		Assert.Throws<XmlException>(() => new MoreApps("<apps>", false));
	}
}
