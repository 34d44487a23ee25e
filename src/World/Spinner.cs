using UnityEngine;

namespace World {
/// <summary>
/// A loading indicator that turns while it is shown.
/// </summary>
public class Spinner : MonoBehaviour {
	public float degreesPerSecond = 360;

	public void show() {
		gameObject.SetActive(true);
	}

	public void hide() {
		gameObject.SetActive(false);
	}

	private void Update() {
		transform.Rotate(0, 0, -degreesPerSecond * Time.deltaTime);
	}
}
}
