using UnityEngine;

/// <summary>
/// Track pieces (its branches) starting at one entry spot; the entry point leads into the set one.
/// </summary>
public class TrackSwitch : MonoBehaviour {
	[SerializeField] private TrackPiece setBranch;

	public void initialConnect() {
		TrackPoint start = setBranch.GetComponentInChildren<TrackPoint>();
		TrackPoint entry = start.previous;
		if (entry == null) {
			return;
		}
		if (entry.next != null && entry.next.GetComponentInParent<TrackSwitch>() == this) {
			entry.next = start;
		}
		else {
			entry.previous = start;
		}
	}
}
