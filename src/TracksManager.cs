/*
 * Links every track connector to the connectors sharing its spot, then lets each switch point its
 * entry into its set branch.
 */
using UnityEngine;

public class TracksManager : MonoBehaviour {
	public void connectAllTracks(PlayMode mode) {
		foreach (TrackConnector connector in FindObjectsOfType<TrackConnector>()) {
			foreach (TrackConnector match in connector.matchingConnectors(mode)) {
				if (match == null) {
					break;
				}
				connector.connectTo(match);
			}
		}
		foreach (TrackSwitch trackSwitch in FindObjectsOfType<TrackSwitch>()) {
			trackSwitch.initialConnect();
		}
	}
}
