/*
 * Runs a settings panel that shows the current sound setting and the flag for the current
 * language, and is hidden until toggled. Each press of the sound control moves the stored setting
 * to the next of its three values, tells the main camera's CameraHandler, and refreshes the label.
 * The reset action opens a confirmation popup with a countdown, and accepting it erases all data
 * and changes scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public sealed class SettingsPopup : MonoBehaviour {
	[SerializeField]
	private Text soundValue;
	[SerializeField]
	private Image languageFlag;
	[SerializeField]
	private PopupMessage resetDataPopup;

	[SerializeField]
	private ChangeScene changeScene;
	[SerializeField]
	private LanguageScreen languageScreen;

	/// <summary>
	/// The label and flag are filled in before the panel is first shown, and the panel hides itself
	/// at start.
	/// </summary>
	void Start() {
		updateDisplay();
		gameObject.SetActive(false);
		languageFlag.sprite = languageScreen.flagForLanguage(LocalizationManager.get().getCurrentLocalization().language);
	}

	public void toggle() {
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
		else {
			gameObject.SetActive(true);
		}
	}

	void updateDisplay() {
		switch (Preferences.soundsEnabled) {
			case Preferences.SoundSetting.on:
				soundValue.text = "settings sounds on".localized("On");
				break;
			case Preferences.SoundSetting.noMusic:
				soundValue.text = "settings sounds no music".localized("No music");
				break;
			case Preferences.SoundSetting.off:
				soundValue.text = "settings sounds off".localized("Off");
				break;
		}
	}

	/// <summary>
	/// Cycles on → noMusic → off → on. For example, from noMusic one press stores off and the label
	/// reads "Off".
	/// </summary>
	public void updateSoundSetting() {
		switch (Preferences.soundsEnabled) {
			case Preferences.SoundSetting.on:
				Preferences.soundsEnabled = Preferences.SoundSetting.noMusic;
				break;
			case Preferences.SoundSetting.noMusic:
				Preferences.soundsEnabled = Preferences.SoundSetting.off;
				break;
			case Preferences.SoundSetting.off:
				Preferences.soundsEnabled = Preferences.SoundSetting.on;
				break;
		}
		// The camera's handler is called only after the new preference has been written.
		Camera.main.GetComponent<CameraHandler>().updateSoundSetting();
		updateDisplay();
	}

	public void quitGame() {
		Application.Quit();
	}

	public void showResetData() {
		resetDataPopup.gameObject.SetActive(true);
		// The popup is activated on the line above first, because Unity cannot start a coroutine
		// on an inactive GameObject.
		resetDataPopup.StartCoroutine(resetDataPopup.countdownAccept());
		// The listener is set anew each time the popup is shown. Accepting wipes all data and then
		// goes back to the wait screen.
		resetDataPopup.onAccept.RemoveAllListeners();
		resetDataPopup.onAccept.AddListener(() => {
			Data.data().resetEverything();
			changeScene.goToWait();
		});
	}
}
