using System.Collections.Generic;
using UnityEngine;

public class Train : Wagon {
	public bool userControl = true;
	public bool competitorTrain;
	public bool stopped;
	public bool paused;

	public List<Wagon> wagons {
		get {
			throw new System.NotImplementedException();
		}
	}

	public void ToggleStop() {
		throw new System.NotImplementedException();
	}

	public void connectToRail(PlayMode mode) {
		throw new System.NotImplementedException();
	}

	public TrackPoint nearestTrackPoint(PlayMode mode) {
		throw new System.NotImplementedException();
	}
}
