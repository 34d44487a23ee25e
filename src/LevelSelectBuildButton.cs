/*
 * Shows the level select build button as locked or unlocked, and clears EditorController's online
 * level mode, JSON and id.
 */
using UnityEngine;
using UnityEngine.UI;
using LevelEditor;

public sealed class LevelSelectBuildButton : MonoBehaviour {

	[SerializeField] private Image icon;
	[SerializeField] private Text label;
	[SerializeField] private Button button;
	[SerializeField] private Sprite lockedIcon;
	[SerializeField] private Sprite unlockedIcon;

	public void setLocked (bool locked) {
		// Locked disables the button, shows the locked icon and a localized lock label.
		button.enabled = !locked;
		icon.sprite = locked ? lockedIcon : unlockedIcon;
		label.text = (locked ? "world locked" : "level editor open").localized();
		// A mid grey of 0.5 marks the locked label; unlocked uses white.
		label.color = locked ? new Color (0.5f, 0.5f, 0.5f) : Color.white;
	}

	public void setBuildSceneStatics() {
		EditorController.playOnlineLevelMode = false;
		EditorController.onlineLevelJson = null;
		EditorController.onlineLevelId = null;
	}
}
