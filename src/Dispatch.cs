using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action later on a behaviour's coroutines, so it stops with that behaviour.
/// </summary>
public static class Dispatch {
	public static void after(MonoBehaviour owner, float seconds, Action action) {
		owner.StartCoroutine(afterRoutine(seconds, action));
	}

	private static IEnumerator afterRoutine(float seconds, Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}
}
