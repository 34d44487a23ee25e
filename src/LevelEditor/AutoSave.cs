using UnityEngine;

namespace LevelEditor {
public class AutoSave : MonoBehaviour {
	private CustomLevel level;

	public void setLevel(CustomLevel level) {
		this.level = level;
	}

	/// <summary>
	/// The level the editor opens on; none until levels are kept in files.
	/// </summary>
	public CustomLevel getPersistentLevel() {
		return null;
	}
}
}
