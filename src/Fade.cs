using UnityEngine;

public class Fade : MonoBehaviour {
	public bool DisableOnFadeOut;

	public void perform(float delay, bool @out) {
		throw new System.NotImplementedException();
	}

	public void fadeIn() {
		throw new System.NotImplementedException();
	}

	public void fadeOut() {
		throw new System.NotImplementedException();
	}
}
