using UnityEngine;

/// <summary>
/// A short sideways tilt of its object, to the right for a positive direction.
/// </summary>
public class Bobbing : MonoBehaviour {
	private const float angle = 8f;
	private const float duration = 0.4f;
	private float time = -1;
	private float direction;

	public void StartBob(float direction) {
		this.direction = direction;
		time = 0;
	}

	private void Update() {
		if (time < 0) {
			return;
		}
		time = Mathf.Min(time + Time.deltaTime, duration);
		Vector3 euler = transform.localEulerAngles;
		euler.z = -direction * angle * Mathf.Sin(time / duration * Mathf.PI);
		transform.localEulerAngles = euler;
		if (time >= duration) {
			time = -1;
		}
	}
}
