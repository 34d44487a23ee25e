using System.Collections.Generic;
using UnityEngine;

public class Train : Wagon {
	public bool userControl = true;
	public bool competitorTrain;
	public bool stopped;
	public bool paused;
	[SerializeField] private float speed = 3f;

	/// <summary>
	/// This train and the wagons chained behind it, in order.
	/// </summary>
	public List<Wagon> wagons {
		get {
			var list = new List<Wagon>();
			for (Wagon w = this; w != null; w = w.wagon) {
				list.Add(w);
			}
			return list;
		}
	}

	private void Start() {
		if (toPoint == null) {
			connectToRail(PlayMode.classic);
		}
	}

	private void Update() {
		if (!stopped && !paused) {
			move(speed * Time.deltaTime);
		}
	}

	public void ToggleStop() {
		stopped = !stopped;
		setBrakeLights(stopped);
		setBrakeParticles(stopped);
	}

	/// <summary>
	/// Puts the train where it stands onto the nearest track point, facing the neighbour ahead,
	/// and its wagons behind it; a train already given its points keeps them.
	/// </summary>
	public void connectToRail(PlayMode mode) {
		if (toPoint == null || fromPoint == null) {
			fromPoint = nearestTrackPoint(mode);
			toPoint = fromPoint.next;
			TrackPoint other = fromPoint.previous;
			if (toPoint == null || (other != null && ahead(other) > ahead(toPoint))) {
				toPoint = other;
			}
			progress = Vector3.Dot(transform.position - fromPoint.position, (toPoint.position - fromPoint.position).normalized);
		}
		Init(toPoint, fromPoint, progress + length);
	}

	private float ahead(TrackPoint point) {
		return Vector3.Dot(point.position - fromPoint.position, transform.forward);
	}

	public TrackPoint nearestTrackPoint(PlayMode mode) {
		TrackPoint nearest = null;
		foreach (TrackPoint point in FindObjectsOfType<TrackPoint>()) {
			if (nearest == null || Vector3.Distance(point.position, transform.position) < Vector3.Distance(nearest.position, transform.position)) {
				nearest = point;
			}
		}
		return nearest;
	}
}
