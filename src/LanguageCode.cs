/// <summary>
/// Codes of the languages the game can be translated into; each names its file under
/// Resources/languages.
/// </summary>
public enum LanguageCode {
	EN,
	DE,
	FR,
	IT,
	ES,
	PT,
	TR,
	RU
}
