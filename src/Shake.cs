using UnityEngine;

public class Shake : MonoBehaviour {
	public void perform() {
		throw new System.NotImplementedException();
	}
}
