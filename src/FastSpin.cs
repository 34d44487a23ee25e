using UnityEngine;

public class FastSpin : MonoBehaviour {
	public void startSpinning() {
		throw new System.NotImplementedException();
	}
}
