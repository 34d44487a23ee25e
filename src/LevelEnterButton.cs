/*
 * Pops the level's enter button in or out through its required Pop component and toggles whether
 * its Button reacts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Pop))]
public class LevelEnterButton : MonoBehaviour {
    private Pop pop;
    public Button button;
    public CanvasGroup canvasGroup;

    private void Awake() {
        pop = GetComponent<Pop>();
    }

    /// <summary>
    /// Looks the Pop up again when called before Awake has cached it.
    /// </summary>
    public void animateIn() {
        (pop ?? GetComponent<Pop>()).perform();
    }

    public void animateOut() {
        (pop ?? GetComponent<Pop>()).perform(@out: true);
    }

    public void setAvailable(bool available) {
        button.enabled = available;
    }
}
