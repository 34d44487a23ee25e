using UnityEngine;

public class CombineStatic : MonoBehaviour {
	public void combine() {
		throw new System.NotImplementedException();
	}
}
