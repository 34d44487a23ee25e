/*
 * Fills the screen shown when level editor pieces unlock, with a title, a subtitle giving the
 * count and up to three piece images. Enabling hides all three image containers, so the images
 * must be set after the screen is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class LevelSelectPiecesUnlockedScreen : MonoBehaviour {
	[SerializeField] private Text titleLabel;
	[SerializeField] private Text subtitleLabel;
	[SerializeField] private Pop container1;
	[SerializeField] private Pop container2;
	[SerializeField] private Pop container3;
	[SerializeField] private RawImage image1;
	[SerializeField] private RawImage image2;
	[SerializeField] private RawImage image3;

	private void OnEnable () {
		container1.gameObject.SetActive (false);
		container2.gameObject.SetActive (false);
		container3.gameObject.SetActive (false);
	}

	public void setFirstUnlock (bool firstUnlock) {
		var text = firstUnlock ? "level editor unlocked" : "level editor package unlocked";
		titleLabel.text = text.localized();
	}

	public void setPiecesUnlocked (int count) {
		// count fills the first format argument of the localized pattern.
		subtitleLabel.text = string.Format ("level editor added pieces".localized(), count);
	}

	/// <summary>
	/// Each setImage method assigns its texture and reveals its own container.
	/// </summary>
	public void setImage1 (Texture2D texture) {
		image1.texture = texture;
		container1.gameObject.SetActive (true);
	}

	public void setImage2 (Texture2D texture) {
		image2.texture = texture;
		container2.gameObject.SetActive (true);
	}

	public void setImage3 (Texture2D texture) {
		image3.texture = texture;
		container3.gameObject.SetActive (true);
	}
}
