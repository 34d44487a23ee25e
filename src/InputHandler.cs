using UnityEngine;

public class InputHandler : MonoBehaviour {
	public bool selectEnabled = true;
	public bool movementEnabled = true;
	public bool hasZoomed;

	public object startBlockingInteractions() {
		throw new System.NotImplementedException();
	}

	public void stopBlockingInteractions(object token) {
		throw new System.NotImplementedException();
	}
}
