using UnityEngine;

public class Person : MonoBehaviour {
	[SerializeField] private Material[] materials;

	/// <summary>
	/// Dresses the person in the colour of passenger type `type`.
	/// </summary>
	public void setType(int type) {
		GetComponentInChildren<Renderer>().sharedMaterial = materials[type];
	}
}
