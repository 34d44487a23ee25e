using UnityEngine;

public class CameraHandler : MonoBehaviour {
	public void startFollowing(GameObject target, float time, bool instant = true) {
		throw new System.NotImplementedException();
	}

	public void stopFollowing() {
		throw new System.NotImplementedException();
	}

	public void updateSoundSetting() {
		throw new System.NotImplementedException();
	}
}
