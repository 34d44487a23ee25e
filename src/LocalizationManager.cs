using UnityEngine;

/// <summary>
/// Keeps the strings of the language the save data names.
/// </summary>
public class LocalizationManager {
	static LocalizationManager instance;
	Localization current;

	public static LocalizationManager get() {
		return instance ?? (instance = new LocalizationManager());
	}

	public Localization getCurrentLocalization() {
		SystemLanguage language = Data.data().currentLanguage();
		if (current == null || current.language != language) {
			current = new Localization(language);
		}
		return current;
	}
}
