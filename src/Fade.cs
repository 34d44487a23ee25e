/*
 * Fades the CanvasGroup's alpha in a straight line from its current value to 0 or 1 over duration
 * seconds, after a delay. A new call stops the running fade, and fading out an object that is
 * already inactive does nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades its CanvasGroup in or out; with DisableOnFadeOut the object is hidden once faded out.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Fade : MonoBehaviour {
	public float duration = 0.3f;
	public bool DisableOnFadeOut;
	private Coroutine running;

	public void perform(float delay, bool @out) {
		if (@out && !gameObject.activeInHierarchy) {
			return;
		}
		// The object is switched on first because a coroutine can't start on an inactive object.
		gameObject.SetActive(true);
		if (running != null) {
			StopCoroutine(running);
		}
		running = StartCoroutine(fadeRoutine(delay, @out));
	}

	public void fadeIn() {
		perform(0, false);
	}

	public void fadeOut() {
		perform(0, true);
	}

	private IEnumerator fadeRoutine(float delay, bool @out) {
		CanvasGroup group = GetComponent<CanvasGroup>();
		yield return new WaitForSeconds(delay);
		// Alpha is read after the delay, so an interrupted fade carries on from where it stopped.
		float from = group.alpha;
		float to = @out ? 0 : 1;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			group.alpha = Mathf.Lerp(from, to, t / duration);
			yield return null;
		}
		group.alpha = to;
		running = null;
		if (@out && DisableOnFadeOut) {
			gameObject.SetActive(false);
		}
	}
}
