using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the main camera: a click (button 0 released without a drag) taps the Interactable under the
/// mouse; a drag pans the camera rig. Taps are ignored while any block is held.
/// </summary>
public class InputHandler : MonoBehaviour {
	public bool selectEnabled = true;
	public bool movementEnabled = true;
	public bool hasZoomed;
	public float dragThreshold = 5f;
	public float zoomDuration = 1f;
	public float zoomFieldOfView = 80f;

	private readonly List<object> blocks = new List<object>();
	private Vector3 lastMouse;
	private Vector3 pressedAt;
	private bool dragging;
	private float zoomTime;
	private float targetFieldOfView = -1;

	public object startBlockingInteractions() {
		var token = new object();
		blocks.Add(token);
		return token;
	}

	public void stopBlockingInteractions(object token) {
		blocks.Remove(token);
	}

	private void Update() {
		zoom();
		Vector3 mouse = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) {
			pressedAt = mouse;
			dragging = false;
		}
		if (Input.GetMouseButton(0)) {
			if (Vector3.Distance(mouse, pressedAt) > dragThreshold) {
				dragging = true;
			}
			if (dragging && movementEnabled) {
				pan(lastMouse, mouse);
			}
		}
		if (Input.GetMouseButtonUp(0) && !dragging && selectEnabled && blocks.Count == 0) {
			tap(mouse);
		}
		lastMouse = mouse;
	}

	/// <summary>
	/// The opening zoom: the camera narrows to its field of view once, unless it is skipped.
	/// </summary>
	private void zoom() {
		Camera camera = GetComponent<Camera>();
		if (hasZoomed || camera == null) {
			return;
		}
		if (targetFieldOfView < 0) {
			targetFieldOfView = camera.fieldOfView;
		}
		zoomTime += Time.deltaTime;
		camera.fieldOfView = Mathf.Lerp(zoomFieldOfView, targetFieldOfView, zoomTime / zoomDuration);
		hasZoomed = zoomTime >= zoomDuration;
	}

	private void tap(Vector3 mouse) {
		RaycastHit hit;
		if (!Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(mouse), out hit)) {
			return;
		}
		Interactable interactable = hit.collider.GetComponent<Interactable>() ?? hit.collider.GetComponentInParent<Interactable>();
		if (interactable != null) {
			interactable.interact(hit.point);
		}
	}

	/// <summary>
	/// Moves the rig so the ground point under the mouse stays under it.
	/// </summary>
	private void pan(Vector3 from, Vector3 to) {
		Transform rig = transform.parent;
		if (rig == null) {
			return;
		}
		Camera camera = GetComponent<Camera>();
		Vector3? a = groundPoint(camera.ScreenPointToRay(from));
		Vector3? b = groundPoint(camera.ScreenPointToRay(to));
		if (a != null && b != null) {
			rig.position += a.Value - b.Value;
		}
	}

	private static Vector3? groundPoint(Ray ray) {
		if (Mathf.Abs(ray.direction.y) < 0.0001f) {
			return null;
		}
		float distance = -ray.origin.y / ray.direction.y;
		return distance < 0 ? (Vector3?)null : ray.GetPoint(distance);
	}
}
