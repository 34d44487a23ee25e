using UnityEngine;

public class Localization {
	public SystemLanguage language;
}
