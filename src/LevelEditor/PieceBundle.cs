using UnityEngine;

namespace LevelEditor {
public class PieceBundle : ScriptableObject {
	public string id;
	public Sprite sprite;
	public Sprite selectedIslandSprite;
	public Sprite deselectedIslandSprite;
	public AudioClip music;
	/// The world whose chest unlocks this bundle, and the pieces it adds.
	public WorldId world;
	public Piece[] pieces;
}
}
