using UnityEngine;

/// <summary>
/// One end of a track piece; it links the piece's end point to the end points of the pieces whose
/// connectors sit at the same spot.
/// </summary>
public class TrackConnector : MonoBehaviour {
	private const int maxMatches = 4;
	private const float sameSpot = 0.1f;

	/// <summary>
	/// The matches first, then nulls.
	/// </summary>
	public TrackConnector[] matchingConnectors(PlayMode mode) {
		var matches = new TrackConnector[maxMatches];
		bool straightOnly = GetComponent<LevelEditor.StraightTrackConnector>() != null;
		int count = 0;
		foreach (TrackConnector other in FindObjectsOfType<TrackConnector>()) {
			if (count == maxMatches || other == this || other.owner() == owner() || Vector3.Distance(other.transform.position, transform.position) > sameSpot) {
				continue;
			}
			if (straightOnly && other.GetComponentInParent<LevelEditor.StraightTrack>() == null) {
				continue;
			}
			matches[count++] = other;
		}
		return matches;
	}

	public void connectTo(TrackConnector other) {
		link(other.endPoint());
		other.link(endPoint());
	}

	/// <summary>
	/// The branches of one switch share their entry spot but never connect to each other.
	/// </summary>
	private Component owner() {
		return (Component)GetComponentInParent<TrackSwitch>() ?? GetComponentInParent<TrackPiece>();
	}

	private bool isStart() {
		return GetComponentInParent<TrackPiece>().startConnector == this;
	}

	private TrackPoint endPoint() {
		TrackPoint[] points = GetComponentInParent<TrackPiece>().GetComponentsInChildren<TrackPoint>();
		return isStart() ? points[0] : points[points.Length - 1];
	}

	private void link(TrackPoint point) {
		if (isStart()) {
			endPoint().previous = point;
		}
		else {
			endPoint().next = point;
		}
	}
}
