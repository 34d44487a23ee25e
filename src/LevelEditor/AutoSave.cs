using UnityEngine;

namespace LevelEditor {
/// <summary>
/// Writes the editor's level to its level file whenever it has changed.
/// </summary>
public class AutoSave : MonoBehaviour {
	private CustomLevel level;

	public void setLevel(CustomLevel level) {
		this.level = level;
	}

	/// <summary>
	/// The newest level file, or null when there is none.
	/// </summary>
	public CustomLevel getPersistentLevel() {
		var path = IO.getNewestFromPaths(IO.getFilePaths());
		return path == null ? null : IO.loadLevel(path);
	}

	void Update() {
		if (level != null && level.properties.changed) {
			IO.saveLevel(IO.getPathForFilename(level.properties.name), level);
		}
	}
}
}
