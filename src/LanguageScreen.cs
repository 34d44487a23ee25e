using UnityEngine;

public class LanguageScreen : MonoBehaviour {
	public Sprite flagForLanguage(SystemLanguage language) {
		throw new System.NotImplementedException();
	}
}
