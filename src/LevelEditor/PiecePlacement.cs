/*
 * Tells whether a placed piece already has the same piece asset, position, rotation and flip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
public static class PiecePlacement {
	public static bool isPieceDuplicatePlacement(List<PieceInstance> placedPieces, Piece piece, Vector3 position, float rotation, bool flipped) {
		return placedPieces.Exists(p => p.piece == piece && p.position == position && p.rotation == rotation && p.flipped == flipped);
	}
}
}
