using UnityEngine;

public class Person : MonoBehaviour {
	public void setType(int type) {
		throw new System.NotImplementedException();
	}
}
