/*
 * Holds the level's HUD. The level name, time limit and passenger target are stored, and each
 * change rebuilds the intro text from all three, while the buttons only forward their clicks to
 * the public events. The intro panel shows for introDuration seconds, and pausing is refused while
 * it shows. The game-over and win screens bring up the menu and hide the pause controls. The hat
 * theme has to be set before showWin for a hat to appear.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The level's HUD: its texts show the level's values; its buttons raise the events below.
/// </summary>
public class GameCanvas : MonoBehaviour {
	public AudioHandler audioHandler;
	public UnityEvent didPause = new UnityEvent();
	public UnityEvent didContinue = new UnityEvent();
	public UnityEvent didRetry = new UnityEvent();
	public UnityEvent didReturn = new UnityEvent();
	[SerializeField] private Text levelNameText;
	[SerializeField] private Text timeLeftText;
	[SerializeField] private Text passengersText;
	[SerializeField] private Text coinsGainedText;
	[SerializeField] private Text totalCoinsText;
	[SerializeField] private Text introText;
	[SerializeField] private Text gameOverText;
	[SerializeField] private Text ratingText;
	[SerializeField] private Image hatImage;
	[SerializeField] private GameObject introPanel;
	[SerializeField] private GameObject pausePanel;
	[SerializeField] private GameObject gameOverPanel;
	[SerializeField] private GameObject winPanel;
	/// <summary>The retry and return buttons, shown while paused and at the end.</summary>
	[SerializeField] private GameObject menu;
	[SerializeField] private Button pauseButton;
	[SerializeField] private Button continueButton;
	[SerializeField] private Button retryButton;
	[SerializeField] private Button returnButton;
	[SerializeField] private float introDuration = 3f;
	private string levelName = "";
	private int timeLimit;
	private int passengerTarget;
	private int passengers;
	private HatTheme hats;

	/// <summary>
	/// The event objects are created by the field initialisers, so they exist here, and listeners
	/// added to them later still run on a click.
	/// </summary>
	private void Awake() {
		pauseButton.onClick.AddListener(didPause.Invoke);
		continueButton.onClick.AddListener(didContinue.Invoke);
		retryButton.onClick.AddListener(didRetry.Invoke);
		returnButton.onClick.AddListener(didReturn.Invoke);
	}

	public void setTimeLimit(int timeLimit) {
		this.timeLimit = timeLimit;
		updateIntro();
	}

	public void setTimeLeft(int timeLeft) {
		timeLeftText.text = timeLeft.ToString();
	}

	public void setPassengerTarget(int target) {
		passengerTarget = target;
		// The count is redrawn against the new target: 7 passengers with a target of 20 shows
		// "7/20".
		setPassengers(passengers, false);
		updateIntro();
	}

	public void setTotalCoins(int coins) {
		totalCoinsText.text = coins.ToString();
	}

	public void setPassengers(int passengers, bool animated) {
		this.passengers = passengers;
		show(passengersText, passengers + "/" + passengerTarget, animated);
	}

	public void setCoinsGained(int coins, bool animated) {
		show(coinsGainedText, "+" + coins, animated);
	}

	public void setLevelName(string levelName) {
		this.levelName = levelName;
		levelNameText.text = levelName;
		updateIntro();
	}

	public void setHatTheme(HatTheme hats) {
		this.hats = hats;
	}

	public void showIntro() {
		introPanel.SetActive(true);
		// The delay runs on this behaviour's coroutines, so if this object is disabled first the
		// panel is not hidden.
		Dispatch.after(this, introDuration, () => introPanel.SetActive(false));
	}

	public void showGameOver(bool timeUp) {
		gameOverText.text = (timeUp ? "game over time up" : "game over crash").localized();
		showEnd(gameOverPanel);
	}

	public void showWin(Rating rating) {
		ratingText.text = rating.ToString();
		// Without a theme the hat image is cleared rather than left unchanged.
		hatImage.sprite = hats != null ? hats.hatForRating(rating) : null;
		showEnd(winPanel);
	}

	/// <summary>
	/// Refused (false) while the intro shows.
	/// </summary>
	public bool setPaused(bool paused) {
		if (introPanel.activeSelf) {
			return false;
		}
		pausePanel.SetActive(paused);
		menu.SetActive(paused);
		pauseButton.gameObject.SetActive(!paused);
		return true;
	}

	public void fadeOut() {
		GetComponent<Fade>().fadeOut();
	}

	private void showEnd(GameObject panel) {
		panel.SetActive(true);
		menu.SetActive(true);
		pausePanel.SetActive(false);
		pauseButton.gameObject.SetActive(false);
	}

	private void updateIntro() {
		// The localized format gets the target as {0} and the limit as {1}; with a target of 20
		// and a limit of 120 those slots become 20 and 120.
		introText.text = levelName + "\n" + string.Format("level intro goal".localized(), passengerTarget, timeLimit);
	}

	private static void show(Text text, string value, bool animated) {
		text.text = value;
		// Only texts carrying a Pop component animate; the others just change.
		if (animated && text.GetComponent<Pop>() != null) {
			text.GetComponent<Pop>().perform();
		}
	}
}
