/*
 * Jitters the object each frame to random local offsets within plus or minus amount, and to angles
 * within ten times that; 0.2 gives up to 2 degrees.
 */
using UnityEngine;

public sealed class LevelSelectChestShake : MonoBehaviour {
	public float amount = 0.2f;

	private void Update () {
		transform.localPosition = new Vector3 (
			Random.Range (-amount, amount),
			Random.Range (-amount, amount),
			Random.Range (-amount, amount)
		);
		transform.localEulerAngles = new Vector3 (
			Random.Range (-amount, amount) * 10,
			Random.Range (-amount, amount) * 10,
			Random.Range (-amount, amount) * 10
		);
	}
}
