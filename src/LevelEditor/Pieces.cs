/*
 * Each read loads every Piece asset under Resources/Pieces again.
 */
using UnityEngine;

namespace LevelEditor {
public static class Pieces {
	public static Piece[] pieces {
		get { return Resources.LoadAll<Piece>("Pieces"); }
	}
}
}
