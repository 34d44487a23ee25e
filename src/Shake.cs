using UnityEngine;

/// <summary>
/// Shakes its object around its place for a moment, fading out.
/// </summary>
public class Shake : MonoBehaviour {
	public float duration = 0.5f;
	public float strength = 0.3f;
	private float left;
	private Vector3 rest;

	public void perform() {
		if (left <= 0) {
			rest = transform.localPosition;
		}
		left = duration;
	}

	private void LateUpdate() {
		if (left <= 0) {
			return;
		}
		left -= Time.deltaTime;
		transform.localPosition = left > 0 ? rest + Random.insideUnitSphere * strength * left / duration : rest;
	}
}
