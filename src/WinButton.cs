/*
 * Clicking the button wins the current level with three stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinButton : MonoBehaviour {
	private void Awake () {
		GetComponent<Button>().onClick.AddListener(
		 	() => FindObjectOfType<LevelController>().winLevel(Rating.threeStars)
		 );
	}
}
