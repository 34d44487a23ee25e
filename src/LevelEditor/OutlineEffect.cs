using UnityEngine;

namespace LevelEditor {
/// <summary>
/// Draws an outline of its colour around the target object (nothing is drawn headless).
/// </summary>
public class OutlineEffect : MonoBehaviour {
	public GameObject target;
	[SerializeField] private Color color;

	public void setColor(Color color) {
		this.color = color;
	}
}
}
