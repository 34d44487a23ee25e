using UnityEngine;

public class DropIn3D : MonoBehaviour {
	public float duration = 1f;

	public void perform(float delay, bool @out) {
		throw new System.NotImplementedException();
	}
}
