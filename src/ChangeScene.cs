/*
 * Loads scenes by name: each method goes to one fixed scene, apart from reloadCurrentScene, which
 * loads the active scene again by its own name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes the menus and levels ask for.
/// </summary>
public class ChangeScene : MonoBehaviour {
	public void reloadCurrentScene() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void goToLevelSelect(bool fast) {
		SceneManager.LoadScene("Level select");
	}

	public void goToWait() {
		SceneManager.LoadScene("Wait");
	}

	public void goToEditor(bool online) {
		SceneManager.LoadScene("Level editor");
	}

	public void goToWorld() {
		SceneManager.LoadScene("World");
	}
}
