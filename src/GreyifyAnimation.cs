using UnityEngine;

/// <summary>
/// Tints the renderers below it from their colour (0) to grey (1).
/// </summary>
public class GreyifyAnimation : MonoBehaviour {
	[SerializeField] private Color grey = new Color(0.5f, 0.5f, 0.5f);

	public void setGrey(float amount) {
		foreach (Renderer meshRenderer in GetComponentsInChildren<Renderer>()) {
			meshRenderer.material.color = Color.Lerp(Color.white, grey, amount);
		}
	}
}
