/*
 * When a wagon of a user-controlled train is clicked, the train's stop state is toggled and every
 * wagon of the train bobs toward one side.
 */
using UnityEngine;

public class WagonInteract : MonoBehaviour, Interactable {
	public void interact(Vector3 point) {
		Wagon parent = (transform.parent).GetComponent<Wagon>();
		Train train = parent.getTrain();
		if (!train.userControl) {
			return;
		}
		train.ToggleStop();
		Vector3 rightPoint = parent.transform.position + parent.transform.right * 5f;
		Vector3 leftPoint = parent.transform.position - parent.transform.right * 5f;
		float direction = 0;
		// The two reference points lie 5 units to the wagon's right and left. A click nearer the
		// left point gives -1, and a tie gives 1.
		if (Vector3.Distance(point, rightPoint) > Vector3.Distance(point, leftPoint)) {
			direction = -1;
		}
		else {
			direction = 1;
		}
		foreach (Wagon wagon in train.wagons) {
			Bobbing bobbing = wagon.meshes.GetComponent<Bobbing>() ?? wagon.meshes.AddComponent<Bobbing>();
			bobbing.StartBob(direction);
		}
	}
}
