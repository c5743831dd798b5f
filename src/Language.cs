/// <summary>
/// Lists the supported languages; JP is the zero value.
/// </summary>
public enum Language {
	JP,
	EN,
	CH_SC
}
