/*
 * Gets the editor's level through getCustomLevelFunction on every use, so it acts on whichever
 * level is current. Update refills the fields and theme buttons when that level object is
 * replaced. The buttons raise events for the editor to handle. The property setters write straight
 * into the level and set its changed flag, which AutoSave checks. Play mode is a toggle that hides
 * the edit-only objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor {
/// <summary>
/// The editor's bars: its buttons pick a piece (and flip it), delete, start, save and load a level,
/// play, and set the level's name, time limit, passenger target and theme.
/// </summary>
public class LevelEditorUI : MonoBehaviour {
	[SerializeField] private GameObject[] editModeObjects;
	[SerializeField] private ThemeButtonUI[] themeButtons;
	[SerializeField] private InputField nameField;
	[SerializeField] private InputField timeLimitField;
	[SerializeField] private InputField passengerTargetField;

	public Func<CustomLevel> getCustomLevelFunction;
	public event Action<bool> onPlayModeToggle;
	public event Action<Piece, bool> onPieceSelected;
	public event Action onDeleteSelected;
	public event Action<CustomLevel> onLevelLoaded;
	public event Action onNewLevel;

	private Piece selectedPiece;
	private bool flipped;
	private bool playMode;
	private CustomLevel shownLevel;

	/// <summary>
	/// The function is called on every read, so it must be set before any setter, save or theme
	/// change runs.
	/// </summary>
	CustomLevel level { get { return getCustomLevelFunction(); } }

	void Start() {
		foreach (var button in themeButtons) {
			// Runs once at start: the button of any theme whose bundle isn't unlocked shows as
			// locked.
			if (!Data.data().pieceBundleUnlocked(button.theme)) {
				button.setLocked();
			}
		}
	}

	/// <summary>
	/// Shows a level's values once it becomes the editor's level.
	/// </summary>
	void Update() {
		// Levels are compared by reference, so only a new level object refreshes the fields; edits
		// to the current level do not.
		if (getCustomLevelFunction == null || level == shownLevel) {
			return;
		}
		shownLevel = level;
		nameField.text = level.properties.name;
		timeLimitField.text = level.properties.timeLimit.ToString();
		passengerTargetField.text = level.properties.passengerTarget.ToString();
		showTheme();
	}

	public void selectPiece(Piece piece) {
		selectedPiece = piece;
		// A newly chosen piece starts unflipped, and deselecting passes null the same way.
		flipped = false;
		onPieceSelected?.Invoke(piece, false);
	}

	public void deselectPiece() {
		selectPiece(null);
	}

	public void flipPiece() {
		flipped = !flipped;
		// With no piece chosen the flip is only stored, and the next selectPiece resets it.
		if (selectedPiece != null) {
			onPieceSelected?.Invoke(selectedPiece, flipped);
		}
	}

	public void deleteButtonPressed() {
		onDeleteSelected?.Invoke();
	}

	public void newButtonPressed() {
		onNewLevel?.Invoke();
	}

	public void saveButtonPressed() {
		IO.saveLevel(IO.getPathForFilename(level.properties.name), level);
	}

	/// <summary>
	/// Opens the level file of that name, when there is one.
	/// </summary>
	public void loadLevel(string filename) {
		var path = IO.getPathForFilename(filename);
		if (IO.doesPathExist(path)) {
			onLevelLoaded?.Invoke(IO.loadLevel(path));
		}
	}

	public void playButtonPressed() {
		// Each press flips the mode: the first press enters play and the second returns to
		// editing.
		playMode = !playMode;
		foreach (var editModeObject in editModeObjects) {
			editModeObject.SetActive(!playMode);
		}
		onPlayModeToggle?.Invoke(playMode);
	}

	public void setLevelName(string name) {
		level.properties.name = name;
		level.properties.changed = true;
	}

	public void setTimeLimit(string seconds) {
		// Text that isn't a whole number, such as "" or "12a", leaves both the limit and the
		// changed flag as they were.
		if (int.TryParse(seconds, out int value)) {
			level.properties.timeLimit = value;
			level.properties.changed = true;
		}
	}

	public void setPassengerTarget(string count) {
		if (int.TryParse(count, out int value)) {
			level.properties.passengerTarget = value;
			level.properties.changed = true;
		}
	}

	public void selectTheme(PieceBundle theme) {
		level.theme = theme;
		level.properties.changed = true;
		showTheme();
	}

	private void showTheme() {
		foreach (var button in themeButtons) {
			if (button.theme == level.theme) {
				button.select();
			} else {
				button.deselect();
			}
		}
	}
}
}
