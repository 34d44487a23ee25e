/*
 * Works out where an editor car goes. It builds a temporary play-mode car from the piece's prefab
 * at the given pose, lets it find its track point, and then destroys it. canPlaceCar checks that
 * the point sits in a road piece with points on both sides. snapCarModel copies the car's snapped
 * pose onto a preview model. placeCar stores the car's rail link as editor pieces plus point
 * indexes and progress. Track pieces are matched to editor pieces through the tracks manager's
 * tuples, each pairing an editor instance with its play-mode object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LevelEditor {
/// <summary>
/// What TrainPlacement does for trains, for cars on road pieces.
/// </summary>
public class CarPlacement : MonoBehaviour {
	[SerializeField] private EditorTracksManager tracksManager;

	/// <summary>
	/// A car stands only on a road point with neighbours on both sides. Reading the tuples first
	/// shows the play-mode objects the car's point is looked up on.
	/// </summary>
	public bool canPlaceCar(Piece piece, Vector3 position, float rotation) {
		var roads = tracksManager.tuples.Where(t => t.editorInstance.piece.type == PieceType.road).ToList();
		var carObject = makeCar(piece, position, rotation);
		var point = carObject.GetComponentInChildren<Car>().nearestTrackPoint(PlayMode.levelEditor);
		bool result = point != null && point.next != null && point.previous != null
			&& roads.Any(t => t.correspondingObject.GetComponentsInChildren<TrackPiece>().Contains(point.trackPiece()));
		// DestroyImmediate removes the temporary car at once, so it can't affect a later check in
		// the same frame.
		DestroyImmediate(carObject);
		return result;
	}

	public void snapCarModel(Piece piece, Vector3 position, float rotation, GameObject model) {
		var carObject = makeCar(piece, position, rotation);
		var car = connectedCar(carObject);
		model.transform.position = car.transform.position;
		model.transform.rotation = car.transform.rotation;
		DestroyImmediate(carObject);
	}

	public PieceInstance placeCar(Piece piece, Vector3 position, float rotation, CustomLevel level) {
		var carObject = makeCar(piece, position, rotation);
		var car = connectedCar(carObject);
		// Each end point is traced back to the tuple whose play-mode object contains its track
		// piece; List.Find gives null when no tuple does.
		var from = tupleOf(car.fromPoint);
		var to = tupleOf(car.toPoint);
		var instance = new PieceInstance(piece) { position = position, rotation = rotation };
		instance.wagonProperties.connections = new[] { new WagonConnection {
			fromPiece = from.editorInstance,
			fromIndex = from.correspondingObject.getTrackPointIndex(car.fromPoint),
			toPiece = to.editorInstance,
			toIndex = to.correspondingObject.getTrackPointIndex(car.toPoint),
			progress = car.progress
		} };
		level.placePiece(instance);
		DestroyImmediate(carObject);
		return instance;
	}

	/// <summary>
	/// A car counts as attached when either end of any of its connections lies on the given road
	/// piece.
	/// </summary>
	public static List<PieceInstance> findAttachedCars(PieceInstance road, CustomLevel level) {
		return level.placedPieces.Where(x => x.piece.type == PieceType.car && x.wagonProperties.connections.Any(c => c.fromPiece == road || c.toPiece == road)).ToList();
	}

	private GameObject makeCar(Piece piece, Vector3 position, float rotation) {
		var carObject = Instantiate(piece.prefab);
		carObject.transform.position = position;
		carObject.transform.eulerAngles = carObject.transform.eulerAngles.set(y: rotation);
		return carObject;
	}

	private Car connectedCar(GameObject carObject) {
		var car = carObject.GetComponentInChildren<Car>();
		// The car is connected and positioned before its transform, end points and progress are
		// read.
		car.connectToRail(PlayMode.levelEditor);
		car.updatePosition();
		return car;
	}

	private EditorTracksManager.PieceTuple tupleOf(TrackPoint point) {
		return tracksManager.tuples.Find(t => t.correspondingObject.GetComponentsInChildren<TrackPiece>().Contains(point.trackPiece()));
	}
}
}
