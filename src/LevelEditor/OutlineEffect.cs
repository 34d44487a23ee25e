using UnityEngine;

namespace LevelEditor {
public class OutlineEffect : MonoBehaviour {
	public GameObject target;

	public void setColor(Color color) {
		throw new System.NotImplementedException();
	}
}
}
