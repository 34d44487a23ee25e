/*
 * Empty marker component with no behaviour of its own.
 */
using UnityEngine;

namespace LevelEditor {
	public class EditorSwitchPiece : MonoBehaviour {
		
	}
}
