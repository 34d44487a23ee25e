using UnityEngine;

/// <summary>
/// Spins its object fast about its up axis, slowing to a stop.
/// </summary>
public class FastSpin : MonoBehaviour {
	[SerializeField] private float speed = 1080f;
	[SerializeField] private float duration = 1.5f;
	private float spinLeft;

	public void startSpinning() {
		spinLeft = duration;
	}

	private void Update() {
		if (spinLeft > 0) {
			spinLeft -= Time.deltaTime;
			transform.Rotate(0, speed * Mathf.Max(spinLeft, 0) / duration * Time.deltaTime, 0);
		}
	}
}
