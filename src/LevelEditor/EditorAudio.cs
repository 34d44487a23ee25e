using UnityEngine;

namespace LevelEditor {
public class EditorAudio : MonoBehaviour {
	public void playBuildSound(PieceInstance instance) {
		throw new System.NotImplementedException();
	}

	public void playDemolishSound(PieceInstance instance) {
		throw new System.NotImplementedException();
	}
}
}
