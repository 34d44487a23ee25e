/*
 * At start, in online level play mode, sets the button's Image to the world-browser sprite;
 * otherwise the sprite set in the scene stays.
 */
using UnityEngine;
using LevelEditor;
using UnityEngine.UI;

namespace LevelEditor {
	[RequireComponent (typeof (Image))]
	class WorldBackButtonIcon : MonoBehaviour {

		[SerializeField]
		Sprite backToWorldBrowserSprite;

		private void OnValidate () {
			if (backToWorldBrowserSprite == null) {
				Debug.LogError ("No Sprite assigned");
			}
		}

		void Start () {
			if (EditorController.playOnlineLevelMode) {
				GetComponent<Image>().sprite = backToWorldBrowserSprite;
			}
		}
	}
}
