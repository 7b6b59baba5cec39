/// <summary>
/// A language of the text tables. The names are the tables' column names.
/// </summary>
public enum LanguageType {
	English,
	Korean
}
