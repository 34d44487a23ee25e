/*
 * Keeps, for each placed editor piece, a hidden play-mode copy built from the piece's prefab, in a
 * tuple list ordered by placement. Adding or removing track-relevant pieces, or replacing the
 * whole set, reconnects all track connectors and raises onTracksUpdated. Reading tuples activates
 * the copies and hides the editor instances, and LateUpdate swaps them back, so the swap lasts
 * only within a frame. releaseForPlaymode wires connectors, switches, trains, cars and stations,
 * then hands the copies off and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LevelEditor {

	public class EditorTracksManager : MonoBehaviour {
		/// <summary>
		/// True while play-mode copies are active and editor instances hidden; reset by LateUpdate.
		/// </summary>
		private bool objectsEnabled;

		private List<PieceTuple> _tuples = new List<PieceTuple>();
		/// <summary>
		/// Reading this has a side effect: GetComponentsInChildren without includeInactive skips
		/// inactive objects, so the copies are activated before any lookups through this list.
		/// </summary>
		public List<PieceTuple> tuples {
			get {
				if (!objectsEnabled) {
					setEnabledObjects(true);
					objectsEnabled = true;
				}
				return _tuples;
			}
		}
		
		/// <summary>
		/// As a struct, List.Find returns a default tuple with null fields when nothing matches.
		/// </summary>
		public struct PieceTuple {
			public PieceInstance editorInstance;
			public GameObject correspondingObject;
		}

		public event Action<List<PieceTuple>> onTracksUpdated; 


		/// <summary>
		/// Runs after every Update, so any activation made during the frame is undone and only
		/// editor instances remain visible.
		/// </summary>
		void LateUpdate() {
			if (objectsEnabled) {
				setEnabledObjects(false);
				objectsEnabled = false;
			}
		}


		public void addPiece(PieceInstance placedPiece) {
			PieceTuple tuple = new PieceTuple {
				editorInstance = placedPiece,
				correspondingObject = makePlaymodeInstance(placedPiece)
			};
			
			// Appending keeps list order equal to placement order, which matchingConnectorsSorted
			// relies on.
			_tuples.Add(tuple);

			// Decorations and stations get no reconnect and no onTracksUpdated.
			if (placedPiece.piece.type == PieceType.decoration || placedPiece.piece.type == PieceType.station) {
				return;
			}
			checkTracks();
		}

		public void removePiece(PieceInstance placedPiece) {
			PieceTuple tuple = _tuples.Find(x => x.editorInstance == placedPiece);
			// DestroyImmediate removes the copy at once, so the reconnect below no longer finds
			// its connectors.
			GameObject.DestroyImmediate(tuple.correspondingObject);
			_tuples.Remove(tuple);

			if (placedPiece.piece.type == PieceType.decoration || placedPiece.piece.type == PieceType.station) {
				return;
			}
			checkTracks();
		}

		/// <summary>
		/// Rebuilds in the order of newPieces and reconnects once for the whole set rather than per
		/// piece.
		/// </summary>
		public void setPieces(List<PieceInstance> newPieces) {
			clearPieces();
			foreach (var placedPiece in newPieces) {
				PieceTuple tuple = new PieceTuple {
					editorInstance = placedPiece,
					correspondingObject = makePlaymodeInstance(placedPiece)
				};
			
				_tuples.Add(tuple);
			}

			checkTracks();
		}

		/// <summary>
		/// Destroys only the play-mode copies; editor instances are left alone.
		/// </summary>
		public void clearPieces() {
			foreach (var tuple in _tuples) {
				GameObject.DestroyImmediate(tuple.correspondingObject);
			}
			_tuples.Clear();
		}

		/// <summary>
		/// Ends this manager's hold on the current set: after wiring, the list is emptied, so the
		/// next LateUpdate has nothing to deactivate and the returned copies stay active. Every
		/// group below is walked newest placement first.
		/// </summary>
		public GameObject[] releaseForPlaymode() {
			connectTracks();

			var trackSwitches = _tuples.SelectMany(x => x.correspondingObject.GetComponentsInChildren<TrackSwitch>()).Reverse();
			foreach (var trackSwitch in trackSwitches) {
				trackSwitch.initialConnect();
			}

			// Wagons are placed from their saved connections before connectToRail, then the train
			// is set moving.
			var trains = _tuples.Where(x => x.editorInstance.piece.type == PieceType.train).Reverse();
			foreach (var tuple in trains) {
				var train = tuple.correspondingObject.GetComponentInChildren<Train>();
				connectTrain(tuple, train);
				train.connectToRail(PlayMode.levelEditor);
				train.stopped = false;
			}

			var cars = _tuples.Where(x => x.editorInstance.piece.type == PieceType.car).Reverse();
			foreach (var tuple in cars) {
				var car = tuple.correspondingObject.GetComponentInChildren<Car>();
				connectCar(tuple, car);
			}

			var stations = _tuples.Where(x => x.editorInstance.piece.type == PieceType.station).Reverse();
			foreach (var tuple in stations) {
				var station = tuple.correspondingObject.GetComponent<Station>();
				configureStation(station, tuple.editorInstance.stationProperties);
				station.Start();
			}

			var result = _tuples.Select(t => t.correspondingObject).ToArray();
			_tuples.Clear(); // the PieceTuples are no longer needed so release them

			return result;
		}

		/// <summary>
		/// Activates directly and sets the flag so the tuples reads that follow don't repeat it;
		/// listeners receive the live internal list.
		/// </summary>
		private void checkTracks() {
			setEnabledObjects(true);
			objectsEnabled = true;
			connectTracks();
			onTracksUpdated(tuples);
		}

		private void connectTracks() {
			// Reverse makes the newest-placed pieces connect first.
			var trackPieces = tuples.SelectMany(x => x.correspondingObject.GetComponentsInChildren<TrackPiece>()).Reverse();
			foreach (var piece in trackPieces) {
				connectTrack(piece.startConnector);
				connectTrack(piece.endConnector);
			}

			var trackSwitches = tuples.SelectMany(x => x.correspondingObject.GetComponentsInChildren<TrackSwitch>()).Reverse();
			foreach (var piece in trackSwitches) {
				piece.initialConnect();
			}
		}
		
		private void connectTrack(TrackConnector connector) {
			var matches = matchingConnectorsSorted(connector);
			foreach (var match in matches) {
				connector.connectTo(match);
			}
		}

		/// <summary>
		/// Sorts non-null matches by the placement index of the tuple owning each connector, then
		/// reverses to newest first: owners at indices 0, 4 and 2 come back as 4, 2, 0. A connector
		/// owned by no tuple gets index -1 and ends up last.
		/// </summary>
		private List<TrackConnector> matchingConnectorsSorted(TrackConnector connector) {
			var matches = connector.matchingConnectors(PlayMode.levelEditor).Where(match => match != null).ToList();
			matches.Sort((TrackConnector c1, TrackConnector c2) => {
				int c1TupleIndex = tuples.FindIndex(t => t.correspondingObject.GetComponentsInChildren<TrackConnector>().Any(x => x == c1));
				int c2TupleIndex = tuples.FindIndex(t => t.correspondingObject.GetComponentsInChildren<TrackConnector>().Any(x => x == c2));
				return c1TupleIndex.CompareTo(c2TupleIndex); // Higher list index <=> later placement time
			});
			matches.Reverse();
			return matches;
		}

		/// <summary>
		/// Creates an inactive copy at the piece's position, replacing only the Y euler angle with
		/// the piece's rotation and making X scale negative when flipped, positive otherwise.
		/// </summary>
		private GameObject makePlaymodeInstance(PieceInstance piece) {
			var instance = GameObject.Instantiate(piece.piece.prefab, transform);
			instance.transform.position = piece.position;
			instance.transform.eulerAngles = instance.transform.eulerAngles.set(y: piece.rotation);
			instance.transform.localScale = instance.transform.localScale.setFlip(piece.flipped);
			instance.SetActive(false);

			if (piece.piece.type == PieceType.station) {
				configureStation(instance.GetComponent<Station>(), piece.stationProperties);
			}

			return instance;
		}

		private void configureStation(Station station, StationProperties properties) {
			station.type = properties.type;
			station.generateType0 = properties.generateType0;
			station.generateType1 = properties.generateType1;
			station.generateType2 = properties.generateType2;
			station.generateType3 = properties.generateType3;
			// Editor-built stations start empty whatever the prefab holds.
			station.initialPassengers = 0;
		}

		/// <summary>
		/// Shows either the copies or the editor instances, never both at once.
		/// </summary>
		private void setEnabledObjects(bool enabled) {
			_tuples.ForEach(x => x.correspondingObject.SetActive(enabled));
			_tuples.ForEach(x => x.editorInstance.gameObject.SetActive(!enabled));
		}
		
		/// <summary>
		/// Connection i positions wagon i; stored editor pieces and track-point indices are
		/// translated into the matching copies' TrackPoints.
		/// </summary>
		public void connectTrain(PieceTuple tuple, Train train) {
			var connections = tuple.editorInstance.wagonProperties.connections;
			var wagons = train.wagons;
			for (int i = 0; i < connections.Length; i++) {
				var connection = connections[i];
				var wagon = wagons[i];

				var toPiece = tuples.Find(t => t.editorInstance == connection.toPiece).correspondingObject;
				wagon.toPoint = toPiece.getTrackPoint(connection.toIndex);

				var fromPiece = tuples.Find(t => t.editorInstance == connection.fromPiece).correspondingObject;
				wagon.fromPoint = fromPiece.getTrackPoint(connection.fromIndex);

				wagon.progress = connection.progress;
			}
		}

		/// <summary>
		/// Cars use only the first stored connection.
		/// </summary>
		public void connectCar(PieceTuple tuple, Car car) {
			var connection = tuple.editorInstance.wagonProperties.connections[0];

			var toPiece = tuples.Find(t => t.editorInstance == connection.toPiece).correspondingObject;
			car.toPoint = toPiece.getTrackPoint(connection.toIndex);

			var fromPiece = tuples.Find(t => t.editorInstance == connection.fromPiece).correspondingObject;
			car.fromPoint = fromPiece.getTrackPoint(connection.fromIndex);

			car.progress = connection.progress;
		}
	}
}
