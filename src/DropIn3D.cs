/*
 * Moves the object over duration seconds, eased with SmoothStep, between where it stands and a
 * point height units above it. Dropping in jumps up first and then comes down after the delay;
 * lifting out goes the other way.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Drops its object down into place from above, or lifts it out upwards.
/// </summary>
public class DropIn3D : MonoBehaviour {
	public float duration = 1f;
	[SerializeField] private float height = 30f;

	public void perform(float delay, bool @out) {
		StartCoroutine(drop(delay, @out));
	}

	private IEnumerator drop(float delay, bool @out) {
		// Both ends are taken from the current local position, so starting again while a move is
		// running shifts them.
		Vector3 from = transform.localPosition + (@out ? Vector3.zero : Vector3.up * height);
		Vector3 to = transform.localPosition + (@out ? Vector3.up * height : Vector3.zero);
		transform.localPosition = from;
		yield return new WaitForSeconds(delay);
		for (float t = 0; t < duration; t += Time.deltaTime) {
			transform.localPosition = Vector3.Lerp(from, to, Mathf.SmoothStep(0, 1, t / duration));
			yield return null;
		}
		transform.localPosition = to;
	}
}
