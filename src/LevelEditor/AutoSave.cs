using UnityEngine;

namespace LevelEditor {
public class AutoSave : MonoBehaviour {
	public void setLevel(CustomLevel level) {
		throw new System.NotImplementedException();
	}

	public CustomLevel getPersistentLevel() {
		throw new System.NotImplementedException();
	}
}
}
