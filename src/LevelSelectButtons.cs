/*
 * Animates the level select screen's header controls together and opens its overlay screens.
 * hideAllButtons pops the seven controls out and showAllButtons pops the same seven in, while the
 * world complete and free gift screens are activated on request.
 */
using UnityEngine;

public sealed class LevelSelectButtons : MonoBehaviour {
    [SerializeField] private Pop backButton;
    [SerializeField] private Pop depotButton;
    [SerializeField] private Pop settingsButton;
    [SerializeField] private Pop buildButton;
    [SerializeField] private Pop worldButton;
    [SerializeField] private Pop logo;
    [SerializeField] private Pop coins;
    [SerializeField] private WorldCompleteScreen worldCompleteScreen;
    [SerializeField] private GameObject freeGiftScreen;

    public void hideAllButtons() {
        backButton.perform(@out: true);
        depotButton.perform(@out: true);
        settingsButton.perform(@out: true);
        buildButton.perform(@out: true);
        worldButton.perform(@out: true);
        logo.perform(@out: true);
        coins.perform(@out: true);
    }

    public void showAllButtons() {
        backButton.perform();
        depotButton.perform();
        settingsButton.perform();
        buildButton.perform();
        worldButton.perform();
        logo.perform();
        coins.perform();
    }

    public void showWorldCompleteScreen(Rating rating, string trophyId) {
        // The screen object is activated before show is called on it.
        worldCompleteScreen.gameObject.SetActive(true);
        worldCompleteScreen.show(rating, trophyId);
    }

    public void showFreeGiftScreen() {
        freeGiftScreen.SetActive(true);
    }

    public void setBackButtonActive(bool active, bool animated) {
        backButton.setObjectActive(active, animated);
    }
}
