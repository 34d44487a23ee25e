using System;
using UnityEngine;

public class LanguageScreen : MonoBehaviour {
	[SerializeField] private SystemLanguage[] languages;
	[SerializeField] private Sprite[] flags;
	[SerializeField] private ChangeScene changeScene;

	public Sprite flagForLanguage(SystemLanguage language) {
		int index = Array.IndexOf(languages, language);
		return index < 0 ? null : flags[index];
	}

	/// A flag button's press: the language is saved and the scene reloaded, so every text is shown in it.
	public void chooseLanguage(SystemLanguage language) {
		Data.data().setLanguage(language);
		gameObject.SetActive(false);
		changeScene.reloadCurrentScene();
	}
}
