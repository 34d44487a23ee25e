using UnityEngine;

public class AudioHandler : MonoBehaviour {
	public void playMusic(AudioClip clip, bool loop) {
		throw new System.NotImplementedException();
	}

	public void playAmbience(AudioClip clip) {
		throw new System.NotImplementedException();
	}

	public void playWin() {
		throw new System.NotImplementedException();
	}

	public void playGameOver() {
		throw new System.NotImplementedException();
	}
}
