using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
public static class PiecePlacement {
	public static bool isPieceDuplicatePlacement(List<PieceInstance> placedPieces, Piece piece, Vector3 position, float rotation, bool flipped) {
		throw new System.NotImplementedException();
	}
}
}
