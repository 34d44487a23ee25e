using System;
using UnityEngine;

public class LanguageScreen : MonoBehaviour {
	[SerializeField] private SystemLanguage[] languages;
	[SerializeField] private Sprite[] flags;

	public Sprite flagForLanguage(SystemLanguage language) {
		int index = Array.IndexOf(languages, language);
		return index < 0 ? null : flags[index];
	}
}
