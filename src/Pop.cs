using UnityEngine;

public class Pop : MonoBehaviour {
	public void perform(float delay = 0, bool @out = false) {
		throw new System.NotImplementedException();
	}

	public void setObjectActive(bool active, bool animated) {
		throw new System.NotImplementedException();
	}
}
