/*
 * Empty marker component with no behaviour of its own.
 */
using UnityEngine;

namespace LevelEditor {
	internal class EditorRoadCrossingPiece : MonoBehaviour {
		
	}
}
