/*
 * Plays the build or demolish clip on one shared audio source, so a new sound replaces the one
 * playing; the piece passed in doesn't change the sound.
 */
using UnityEngine;

namespace LevelEditor {
public class EditorAudio : MonoBehaviour {
	[SerializeField] private AudioSource audioSource;
	[SerializeField] private AudioClip buildSound;
	[SerializeField] private AudioClip demolishSound;

	public void playBuildSound(PieceInstance instance) {
		play(buildSound);
	}

	public void playDemolishSound(PieceInstance instance) {
		play(demolishSound);
	}

	private void play(AudioClip clip) {
		audioSource.clip = clip;
		audioSource.Play();
	}
}
}
