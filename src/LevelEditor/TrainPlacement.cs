/*
 * Checks, previews and records train placements in the level editor. canPlaceTrain, snapTrainModel
 * and placeTrain each build a temporary copy of the train prefab at the given position and y
 * rotation, read its Train component, and destroy the copy with DestroyImmediate before returning.
 * canPlaceTrain walks the track both ways from the nearest point to see whether the wagons fit
 * without reaching a track end or a switch piece. snapTrainModel copies the resulting wagon poses
 * onto a preview model, and placeTrain stores each wagon's attachment as track piece instances and
 * point indices in the level. findAttachedTrains searches a level for trains linked to a given
 * track piece.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
	public class TrainPlacement : MonoBehaviour {
		/// <summary>
		/// Pairs of editor instance and scene object for every placed piece; searched to find
		/// tracks and to map wagon points back to pieces.
		/// </summary>
		[SerializeField] private EditorTracksManager tracksManager;

		private void OnValidate () {
			// if `tracksManager` is not set, find it in the scene, log an error if it cannot be found
			if (tracksManager == null) {
				tracksManager = FindObjectOfType<EditorTracksManager> ();

				if (tracksManager == null) {
					Debug.LogError ("No tracksManager script in scene!", this);
				}
			}
		}

		/// <summary>
		/// Returns true only when the train's nearest track point has neighbours both ways and
		/// neither it nor the chosen neighbour is a switch. Both walks must also cover their
		/// distance without hitting a track end or a switch. With no track pieces in the scene, it
		/// returns false before any prefab is created.
		/// </summary>
		public bool canPlaceTrain (Piece piece, Vector3 position, float rotation) {

			// return false if no track pieces in scene
			if (!tracksManager.tuples.Where (x => x.editorInstance.piece.type == PieceType.track).Any ()) {
				return false;
			} 

			// instantiate train to get the TrainPath
			var trainObject = Instantiate (piece.prefab);
			trainObject.transform.position = position;
			trainObject.transform.eulerAngles = trainObject.transform.eulerAngles.set (y: rotation);
			var train = trainObject.gameObject.GetComponentInChildren<Train> ();

			var result = true;

			// The nearest track point anchors the search, and its two neighbours decide which way
			// the wagons extend.
			var point = train.nearestTrackPoint (PlayMode.levelEditor);

			TrackPoint second = null;

			var previous = point.previous;
			var next = point.next;

			// A point without both neighbours lies at a track end, so the train cannot be placed
			// there.
			if (previous == null || next == null) {
				result = false;
			} else {
				if (previous == null) {
					second = next;
				} else if (next == null) {
					second = previous;
				} else {
					// A tip 1000 units ahead picks the direction, and second becomes the neighbour
					// farther from it. For example, with the train at the origin facing +x,
					// previous at x=1 and next at x=-1, previous is nearer the tip, so second is
					// next.
					var forwardTip = train.transform.position + (train.transform.forward * 1000);
					if (Vector3.Distance (forwardTip, previous.transform.position) < Vector3.Distance (forwardTip, next.transform.position)) {
						second = next;
					} else {
						second = previous;
					}
				}

				// Placement is refused when either starting point belongs to a switch piece.
				if (second == null) {
					result = false;
				} else if (isSwitchPiece (second) || isSwitchPiece (point)) {
					result = false;
				} else {
					// get the distance to go forward and backwards
					float distanceForward = 0;
					// The forward walk must cover all wagons; for example, wagons of 2, 3 and 3
					// need 8 units.
					foreach (var wagon in train.wagons) {
						distanceForward += wagon.length;
					}

					// Backwards, only the first wagon's length is needed; float.Epsilon keeps the
					// loop running at least once even for a zero length.
					float distanceBackwards = train.wagons.First ().length + float.Epsilon;

					// walk forwards
					var distance = -distanceForward;
					var current = second;
					var previousPoint = point;
					while (distance < 0) {
						// Any point on the walk without both neighbours means the track ends
						// within reach of the wagons.
						if (current.next == null || current.previous == null || previousPoint.next == null || previousPoint.previous == null) {
							result = false;
							break;
						}

						var newPrevious = current;
						// The pair (previousPoint, current) shifts one point on each step, with
						// nextPoint given the point the walk came from.
						current = current.nextPoint (previousPoint);
						previousPoint = newPrevious;

						if (current == null || previousPoint == null) {
							result = false;
							break;
						}

						if (isSwitchPiece (current) || isSwitchPiece (previousPoint)) {
							result = false;
							break;
						} 

						var gap = Vector3.Distance (current.position, previousPoint.position);
						distance += gap;
					}

					// walk backwards
					distance = distanceBackwards;
					current = second;
					previousPoint = point;
					while (distance > 0) {
						if (current.next == null || current.previous == null || previousPoint.next == null || previousPoint.previous == null) {
							result = false;
							break;
						}

						// This walk advances previousPoint with current as the point it came from,
						// so it moves the opposite way to the forward walk and subtracts gaps
						// until the first wagon's length is used up.
						var newPrevious = previousPoint;
						previousPoint = previousPoint.nextPoint (current);
						current = newPrevious;

						if (current == null || previousPoint == null) {
							result = false;
							break;
						}

						if (isSwitchPiece (current) || isSwitchPiece (previousPoint)) {
							result = false;
							break;
						} 

						var gap = Vector3.Distance (current.position, previousPoint.position);
						distance -= gap;
					}
				}
			}

			// cleanup
			UnityEngine.Object.DestroyImmediate (trainObject);

			return result;
		}

		/// <summary>
		/// GetComponentInParent also checks the point's own GameObject, so a switch component on
		/// the point or on any ancestor counts.
		/// </summary>
		private static bool isSwitchPiece(TrackPoint point) {
			return point.GetComponentInParent<EditorSwitchPiece>() != null;
		}

		/// <summary>
		/// Poses a preview model like a placed train would sit. connectToRail and move(0) put the
		/// temporary wagons at their track positions, and then each wagon's world pose is copied to
		/// the GameObject at the same child-index path in model. model must mirror the prefab
		/// hierarchy, or GetChild gets an out-of-range index.
		/// </summary>
		public void snapTrainModel (Piece piece, Vector3 position, float rotation, GameObject model) {
			// instantiate train to get the TrainPath
			var trainObject = Instantiate (piece.prefab);
			trainObject.transform.position = position;
			trainObject.transform.eulerAngles = trainObject.transform.eulerAngles.set (y: rotation);
			var train = trainObject.gameObject.GetComponentInChildren<Train> ();

			// connect train to attachment point stuff
			train.connectToRail (PlayMode.levelEditor);

			// move train to it's initial position as to emulate its urrent state
			train.move (0);

			// snap train wagons to their "physical" position
			foreach (var wagon in train.wagons) {
				wagon.updatePosition ();
			}

			model.transform.position = train.transform.position;
			model.transform.rotation = train.transform.rotation;

			// copy wagon positions and rotations onto the model
			foreach(var wagon in trainObject.GetComponentsInChildren<Wagon>()) {
				// calculate path to the root gameObject, which is "trainObject"
				var objectPath = new Stack<int> ();
				// Sibling indices are pushed from the wagon up to the prefab root, so popping
				// replays them root first.
				var current = wagon.gameObject;
				while (current != trainObject) {
					objectPath.Push (current.transform.GetSiblingIndex ());
					current = current.transform.parent.gameObject;
				}

				// walk through "model" GameObject, following path to find the GameObject that this wagon is
				var transform = model.gameObject.transform;
				while (objectPath.Any ()) {
					transform = transform.GetChild (objectPath.Pop ());
				}

				// set position & rotation
				transform.position = wagon.transform.position;
				transform.rotation = wagon.transform.rotation;
			}

			// cleanup
			UnityEngine.Object.DestroyImmediate (trainObject);
		}

		/// <summary>
		/// Adds a train to the level and returns its PieceInstance. After connecting and moving the
		/// temporary train so that the wagon points and progress are current, it maps each wagon's
		/// from and to track points to the editor instance that owns that track piece and to the
		/// point's index within that piece's object.
		/// </summary>
		public PieceInstance placeTrain (Piece piece, Vector3 position, float rotation, CustomLevel level) {
			// instantiate train to get the TrainPath
			var trainObject = Instantiate (piece.prefab);
			trainObject.transform.position = position;
			trainObject.transform.eulerAngles = trainObject.transform.eulerAngles.set (y: rotation);
			var train = trainObject.gameObject.GetComponentInChildren<Train> ();
			train.connectToRail (PlayMode.levelEditor);
			train.move (0); // this is because wagon positions will be wrong until the train moves

			foreach (var wagon in train.wagons) {
				wagon.updatePosition ();
			}

			// Position and rotation are stored as the caller passed them, and trains are stored
			// unflipped.
			var trainInstance = new PieceInstance (piece) { position = position, rotation = rotation, flipped = false };

			// Each endpoint lookup scans tracksManager.tuples for the entry whose scene object
			// contains the wagon point's TrackPiece. The same search runs twice per endpoint, once
			// for the instance and once for the index.
			var wagonConnections = train.wagons.Select (wagon => new WagonConnection {
				toPiece = tracksManager.tuples.Find (x => x.correspondingObject.GetComponentsInChildren<TrackPiece> ().Any (y => y == wagon.toPoint.trackPiece ())).editorInstance,
				toIndex = EditorUtils.getTrackPointIndex (tracksManager.tuples.Find (x => x.correspondingObject.GetComponentsInChildren<TrackPiece> ().Any (y => y == wagon.toPoint.trackPiece ())).correspondingObject, wagon.toPoint),
				fromPiece = tracksManager.tuples.Find (x => x.correspondingObject.GetComponentsInChildren<TrackPiece> ().Any (y => y == wagon.fromPoint.trackPiece ())).editorInstance,
				fromIndex = EditorUtils.getTrackPointIndex (tracksManager.tuples.Find (x => x.correspondingObject.GetComponentsInChildren<TrackPiece> ().Any (y => y == wagon.fromPoint.trackPiece ())).correspondingObject, wagon.fromPoint),
				progress = wagon.progress
			}).ToArray ();

			trainInstance.wagonProperties = new WagonProperties {
				connections = wagonConnections
			};

			level.placePiece (trainInstance);

			// cleanup
			UnityEngine.Object.DestroyImmediate (trainObject);

			return trainInstance;
		}

		/// <summary>
		/// Returns, in level order, every placed train that has any wagon connection starting or
		/// ending on the given track instance, compared with ==; the list is empty if none match.
		/// </summary>
		public static List<PieceInstance> findAttachedTrains (PieceInstance track, CustomLevel level) {
			var trains = level.placedPieces.Where (x => x.piece.type == PieceType.train);

			var result = new List<PieceInstance> ();

			foreach (var train in trains) {
				if (train.wagonProperties.connections.Any (c => c.fromPiece == track || c.toPiece == track)) {
					result.Add (train);
				}
			}

			return result;
		}
	}
}
