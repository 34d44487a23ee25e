/*
 * Contract for objects that react to an interaction at a given 3D point.
 */
using UnityEngine;

public interface Interactable {
	void interact(Vector3 point);
}
