/*
 * Fixed integer codes 0 to 6 for each kind of editor piece.
 */
namespace LevelEditor {
	public enum PieceType {

		track = 0,
		trackSwitch = 1,
		station = 2,
		train = 3,
		road = 4,
		car = 5,
		decoration = 6
	}
}
