using System;
using UnityEngine;

namespace LevelEditor {
public class LevelEditorUI : MonoBehaviour {
	public Func<CustomLevel> getCustomLevelFunction;
	public event Action<bool> onPlayModeToggle;
	public event Action<Piece, bool> onPieceSelected;
	public event Action onDeleteSelected;
	public event Action<CustomLevel> onLevelLoaded;
	public event Action onNewLevel;

	public void playButtonPressed() {
		throw new System.NotImplementedException();
	}
}
}
