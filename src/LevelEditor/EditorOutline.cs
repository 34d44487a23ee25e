/*
 * Points one shared outline effect at a single object at a time, tinted by purpose; outlining
 * another object replaces the previous target, and removeOutline clears it.
 */
using UnityEngine;

namespace LevelEditor {
	public class EditorOutline : MonoBehaviour {

		public enum OutlineType {
			interaction,
			deletion
		}

		[SerializeField] private OutlineEffect outlineEffect;
		[SerializeField] private Color interactionOutlineColor;
		[SerializeField] private Color deleteOutlineColor;

		public void outlineObject(GameObject target, OutlineType type) {
			switch (type) {
				case OutlineType.interaction:
					outlineEffect.setColor(interactionOutlineColor);
					break;
				case OutlineType.deletion:
					outlineEffect.setColor(deleteOutlineColor);
					break;
				// An unknown type keeps the current color but still retargets the outline.
				default:
					break;
			}
			outlineEffect.target = target;
		}

		public void removeOutline() {
			outlineEffect.target = null;
		}
	}
}
