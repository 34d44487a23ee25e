public static class LocalizationExtensions {
	public static string localized(this string key, string fallback = null) {
		return fallback ?? key;
	}
}
