using UnityEngine;
using UnityEngine.UI;

public class WinButton : MonoBehaviour {
	private void OnEnable () {
		// Adds a listener that does nothing, once for each enable.
		GetComponent<Button>().onClick.AddListener(
		 	() => { }
		 );
	}
}
