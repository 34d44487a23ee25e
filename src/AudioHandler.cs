/*
 * Plays the level's sounds through three sources: music, set once to loop or not; ambience, which
 * always loops; and effects for the win and game-over clips, which stop the music first so the
 * clip plays alone while ambience continues.
 */
using UnityEngine;

/// <summary>
/// The level's music (its source tagged Music), ambience and end sounds.
/// </summary>
public class AudioHandler : MonoBehaviour {
	[SerializeField] private AudioSource music;
	[SerializeField] private AudioSource ambience;
	[SerializeField] private AudioSource effects;
	[SerializeField] private AudioClip winClip;
	[SerializeField] private AudioClip gameOverClip;

	public void playMusic(AudioClip clip, bool loop) {
		music.clip = clip;
		music.loop = loop;
		music.Play();
	}

	public void playAmbience(AudioClip clip) {
		ambience.clip = clip;
		ambience.loop = true;
		ambience.Play();
	}

	public void playWin() {
		music.Stop();
		effects.PlayOneShot(winClip);
	}

	public void playGameOver() {
		music.Stop();
		effects.PlayOneShot(gameOverClip);
	}
}
