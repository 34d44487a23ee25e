using UnityEngine;

public class Bobbing : MonoBehaviour {
	public void StartBob(float direction) {
		throw new System.NotImplementedException();
	}
}
