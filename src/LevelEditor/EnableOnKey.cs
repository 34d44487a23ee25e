/*
 * Toggles a target object's active state each time the configured key goes down.
 */
using UnityEngine;

namespace LevelEditor {
	public class EnableOnKey : MonoBehaviour {
		
		public KeyCode key;
		public GameObject target;


		void Update() {
			if (Input.GetKeyDown(key)) {
				target.SetActive(!target.activeInHierarchy);
			}
		}
	}
}
