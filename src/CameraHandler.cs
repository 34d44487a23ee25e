using UnityEngine;

/// <summary>
/// On the main camera: the camera rig (the camera's parent) follows a target for a while, and the
/// sound setting is applied to the scene's audio sources.
/// </summary>
public class CameraHandler : MonoBehaviour {
	public float followSpeed = 4f;
	private GameObject target;
	private float followUntil;
	private bool instant;

	private void Start() {
		updateSoundSetting();
	}

	public void startFollowing(GameObject target, float time, bool instant = true) {
		this.target = target;
		this.instant = instant;
		followUntil = Time.time + time;
	}

	public void stopFollowing() {
		target = null;
	}

	private void LateUpdate() {
		// Sources made after Start follow the setting too. Here it only mutes, so a source another
		// script mutes (the editor music in play mode) stays muted.
		updateSoundSetting(true);
		Transform rig = transform.parent;
		if (target == null || rig == null || Time.time > followUntil) {
			return;
		}
		Vector3 goal = new Vector3(target.transform.position.x, rig.position.y, target.transform.position.z);
		rig.position = instant ? goal : Vector3.Lerp(rig.position, goal, Mathf.Clamp01(followSpeed * Time.deltaTime));
	}

	/// <summary>
	/// On plays everything, no music mutes the sources tagged Music, off mutes every source.
	/// </summary>
	public void updateSoundSetting() {
		updateSoundSetting(false);
	}

	private void updateSoundSetting(bool muteOnly) {
		Preferences.SoundSetting setting = Preferences.soundsEnabled;
		foreach (AudioSource source in FindObjectsOfType<AudioSource>()) {
			source.mute = (muteOnly && source.mute) || setting == Preferences.SoundSetting.off || (setting == Preferences.SoundSetting.noMusic && source.CompareTag("Music"));
		}
	}
}
