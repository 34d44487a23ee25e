/*
 * Animates its object's scale: popping in starts from zero and grows to the scale it had on Awake,
 * while popping out shrinks from the current scale to zero and then deactivates it. A new call
 * stops any animation still running.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Scales its object in from nothing, or out to nothing and hides it.
/// </summary>
public class Pop : MonoBehaviour {
	public float duration = 0.3f;
	private Vector3 shownScale = Vector3.one;
	private Coroutine running;

	private void Awake() {
		shownScale = transform.localScale;
	}

	public void perform(float delay = 0, bool @out = false) {
		// Popping out an object that is already hidden does nothing, so it is not shown only to
		// vanish.
		if (@out && !gameObject.activeInHierarchy) {
			return;
		}
		gameObject.SetActive(true);
		if (running != null) {
			StopCoroutine(running);
		}
		running = StartCoroutine(popRoutine(delay, @out));
	}

	private IEnumerator popRoutine(float delay, bool @out) {
		if (!@out) {
			transform.localScale = Vector3.zero;
		}
		yield return new WaitForSeconds(delay);
		Vector3 from = transform.localScale;
		Vector3 to = @out ? Vector3.zero : shownScale;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			transform.localScale = Vector3.Lerp(from, to, t / duration);
			yield return null;
		}
		transform.localScale = to;
		running = null;
		if (@out) {
			// The shown scale is restored before hiding, so a later plain SetActive(true) shows
			// the object at full size.
			transform.localScale = shownScale;
			gameObject.SetActive(false);
		}
	}

	public void setObjectActive(bool active, bool animated) {
		if (animated) {
			perform(0, !active);
		} else {
			gameObject.SetActive(active);
		}
	}
}
