using UnityEngine;

public class TrackConnector : MonoBehaviour {
	public TrackConnector[] matchingConnectors2(PlayMode mode) {
		throw new System.NotImplementedException();
	}

	public void connectTo(TrackConnector other) {
		throw new System.NotImplementedException();
	}
}
