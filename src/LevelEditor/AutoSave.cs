using UnityEngine;

namespace LevelEditor {
/// <summary>
/// Writes the editor's level to its level file whenever it has changed.
/// </summary>
public class AutoSave : MonoBehaviour {
	private CustomLevel level;
	private bool savedCompletion;

	public void setLevel(CustomLevel level) {
		this.level = level;
		savedCompletion = level.properties.completedByAuthor;
	}

	/// <summary>
	/// The newest level file, or null when there is none.
	/// </summary>
	public CustomLevel getPersistentLevel() {
		var path = IO.getNewestFromPaths(IO.getFilePaths());
		return path == null ? null : IO.loadLevel(path);
	}

	void Update() {
		// A win in test play marks the level completed by its author, which is kept too.
		if (level != null && (level.properties.changed || level.properties.completedByAuthor != savedCompletion)) {
			IO.saveLevel(IO.getPathForFilename(level.properties.name), level);
			savedCompletion = level.properties.completedByAuthor;
		}
	}
}
}
