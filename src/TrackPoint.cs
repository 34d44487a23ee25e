using UnityEngine;

public class TrackPoint : MonoBehaviour {
	public TrackPoint next;
	public TrackPoint previous;

	public Vector3 position { get { return transform.position; } }

	/// <summary>
	/// The neighbour on the far side from `from`; null at a track end. Coming in from a switch
	/// branch this point does not link back to, the farther neighbour is the far side.
	/// </summary>
	public TrackPoint nextPoint(TrackPoint from) {
		if (from == previous) {
			return next;
		}
		if (from == next) {
			return previous;
		}
		if (next == null || previous == null) {
			return null;
		}
		return Vector3.Distance(from.position, next.position) > Vector3.Distance(from.position, previous.position) ? next : previous;
	}

	public TrackPiece trackPiece() {
		return GetComponentInParent<TrackPiece>();
	}
}
