using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
public class CarPlacement : MonoBehaviour {
	public bool canPlaceCar(Piece piece, Vector3 position, float rotation) {
		throw new System.NotImplementedException();
	}

	public void snapCarModel(Piece piece, Vector3 position, float rotation, GameObject model) {
		throw new System.NotImplementedException();
	}

	public PieceInstance placeCar(Piece piece, Vector3 position, float rotation, CustomLevel level) {
		throw new System.NotImplementedException();
	}

	public static List<PieceInstance> findAttachedCars(PieceInstance road, CustomLevel level) {
		throw new System.NotImplementedException();
	}
}
}
