using UnityEngine;

public class TrackPoint : MonoBehaviour {
	public TrackPoint next;
	public TrackPoint previous;

	public Vector3 position { get { return transform.position; } }

	public TrackPoint nextPoint(TrackPoint from) {
		throw new System.NotImplementedException();
	}

	public TrackPiece trackPiece() {
		throw new System.NotImplementedException();
	}
}
