using UnityEngine;

namespace World {
public class Spinner : MonoBehaviour {
	public void show() {
		throw new System.NotImplementedException();
	}

	public void hide() {
		throw new System.NotImplementedException();
	}
}
}
