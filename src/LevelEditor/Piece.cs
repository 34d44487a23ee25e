/*
 * An editor piece asset: its type, prefab, optional editor look and picture.
 */
using UnityEngine;

namespace LevelEditor {
public class Piece : ScriptableObject {
	public PieceType type;
	public GameObject prefab;
	public GameObject editorSubstitute;
	public bool snap = true;
	public bool symmetrical;
	public Texture2D picture;
}
}
