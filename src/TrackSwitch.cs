using UnityEngine;

public class TrackSwitch : MonoBehaviour {
	public void initialConnect() {
		throw new System.NotImplementedException();
	}
}
