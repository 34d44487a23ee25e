/*
 * Invokes a UnityEvent when a key goes down while every required modifier is held; modifiers not
 * required are ignored rather than forbidden.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LevelEditor { 
	
	public class Hotkey : MonoBehaviour {
		public KeyCode key;

		public bool ctrl;
		public bool alt;
		public bool shift;
		
		public UnityEvent action;

		void Update() {
			if (!Input.GetKeyDown(key)) {
				return;
			}
			
			if (ctrl) {
				// Command keys count as ctrl, so one hotkey covers both platforms.
				bool ctrlKeys = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);
				if (!ctrlKeys) {
					return;
				}
			}
			
			if (alt) {
				bool altKeys = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
				if (!altKeys) {
					return;
				}
			}
			
			if (shift) {
				bool shiftKeys = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
				if (!shiftKeys) {
					return;
				}
			}
			
			action?.Invoke();
		}
	}

}
