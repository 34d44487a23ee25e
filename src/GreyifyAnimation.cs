using UnityEngine;

public class GreyifyAnimation : MonoBehaviour {
	public void setGrey(float amount) {
		throw new System.NotImplementedException();
	}
}
