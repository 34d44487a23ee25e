/*
 * Each frame casts a ray from the main camera through the mouse against the Interactable layer,
 * and points the outline at the hit Interactable's object, or at nothing; disabling clears the
 * target.
 */
using UnityEngine;

namespace LevelEditor {
/// <summary>
/// While enabled (in play mode), outlines the Interactable under the mouse.
/// </summary>
public class OutlineObjectUnderCursor : MonoBehaviour {
	[SerializeField] private OutlineEffect outlineEffect;
	[SerializeField] private Color color = Color.white;

	void Update() {
		RaycastHit hit;
		GameObject target = null;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, LayerMask.GetMask("Interactable"))) {
			var interactable = hit.collider.GetComponentInParent<Interactable>() as Component;
			target = interactable != null ? interactable.gameObject : null;
		}
		outlineEffect.setColor(color);
		outlineEffect.target = target;
	}

	void OnDisable() {
		outlineEffect.target = null;
	}
}
}
