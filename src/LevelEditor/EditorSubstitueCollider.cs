/*
 * Stores a collider reference, filled on validation from this object's required collider when
 * unset.
 */
using UnityEngine;

namespace LevelEditor {
	[RequireComponent(typeof(Collider))]
	public class EditorSubstitueCollider : MonoBehaviour {
		public Collider assignedCollider;

		private void OnValidate() {
			if (assignedCollider == null) {
				assignedCollider = GetComponent<Collider>();
			}
		}
	}

}
