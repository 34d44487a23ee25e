public static class LocalizationExtensions {
	/// The current language's text for the key, else the fallback, else the key.
	public static string localized(this string key, string fallback = null) {
		return LocalizationManager.get().getCurrentLocalization().text(key) ?? fallback ?? key;
	}
}
