using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PopupMessage : MonoBehaviour {
	public UnityEvent onAccept = new UnityEvent();

	public IEnumerator countdownAccept() {
		throw new System.NotImplementedException();
	}
}
