/*
 * Links an indexed point on one piece instance to another, with a float progress.
 */
using UnityEngine;

namespace LevelEditor {
	public struct WagonConnection {

		public PieceInstance fromPiece;
		public int fromIndex;

		public PieceInstance toPiece;
		public int toIndex;

		public float progress;
	}
}
