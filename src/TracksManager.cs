using UnityEngine;

public class TracksManager : MonoBehaviour {
	public void connectAllTracks(PlayMode mode) {
		throw new System.NotImplementedException();
	}
}
