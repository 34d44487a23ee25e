using UnityEngine;

public class LocalizationManager {
	public static LocalizationManager get() {
		throw new System.NotImplementedException();
	}

	public Localization getCurrentLocalization() {
		throw new System.NotImplementedException();
	}
}
