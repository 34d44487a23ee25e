using UnityEngine;

namespace LevelEditor {
	public class EditorTipsOverlay : MonoBehaviour {
		public void clicked() {
			GetComponent<Fade>().fadeOut();
		}

		private void OnDisable() {
			// OnDisable also runs while the object is being destroyed; the flag is only set while
			// the Unity object still exists.
			if (this) { // Check if UnityEngine object is destroyed
				Data.data().getSaveFile().didVisitEditor = true;
			}
		}
	}
}
