/*
 * Drives one level entry on the level select screen: it shows a level's name, passenger goal, time
 * limit and rating hat, or a greyed locked state, and opens or closes when selected. Selection
 * comes from the event system or from code through setSelected, which plays the enter button and
 * sound animations and raises onOpen, while submit or selectLevel raises onEnter. The nested hat
 * button handles the hat sprite, its pop and its sound, and setRatingAnimated steps it through
 * each rating gained. setData, setAvailable and setRating each store their value and redraw
 * through updateDisplay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler {
    [SerializeField] private LevelButtonHat hatButton;
    [SerializeField] private LevelEnterButton enterButton;
    [SerializeField] private Text levelName;
    [SerializeField] private Image hatImage;
    [SerializeField] private Text passengerLabel;
    [SerializeField] private Text timeLabel;
    [SerializeField] private GameObject statsPanel;
    [SerializeField] private Image backImage;
    [SerializeField] private GameObject hardModeButton;
    [SerializeField] private HatTheme hatTheme;
    [SerializeField] private Sprite hatUnavailable;
    [SerializeField] private Sprite hatAvailable;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip openSound;
    [SerializeField] private AudioClip closeSound;
    [SerializeField] private AudioClip animateInSound;
    [SerializeField] private Fade finger;
    [SerializeField] private IndicatorArrows arrows;

    private bool selected;
    private bool available = true;
    /// <summary>
    /// These defaults are shown until setData, setAvailable or setRating first redraw the button.
    /// </summary>
    private LevelId? currentLevelId = null;
    private string currentLevelName = "Forest Pavillion";
    private int passengerGoal = 100;
    private int timeLimit = 100;
    private Rating rating = Rating.notCompleted;

    public LevelButtonEvent onOpen;
    public LevelButtonEvent onEnter;
    public LevelButtonEvent onHatUpgrade;

    private void Start() {
        enterButton.gameObject.SetActive(false);
    }

    [ContextMenu("Select level")]
    public void selectLevel() {
        onEnter.Invoke(this);
    }

    public void showOutroButton() {
        hardModeButton.gameObject.SetActive(true);
    }

    public void OnSelect(BaseEventData data) {
        setSelected(true);
    }

    public void OnDeselect(BaseEventData data) {
    }

    // Called when a player presses Enter (or spacebar) while the level select canvas is shown
    public void OnSubmit(BaseEventData data) {
        // Locked levels ignore submit, so onEnter is raised only for available ones.
        if (available) {
            selectLevel();
        }
    }

    [ContextMenu("Toggle selected")]
    public void toggleSelected() {
        setSelected(!selected);
    }

    public void showFinger() {
        finger.gameObject.SetActive(true);
    }

    public void setSelected(bool selected) {
        // Returning on an unchanged value keeps the sounds and onOpen from firing twice. It also
        // stops the OnSelect that follows SetSelectedGameObject in selectOpenAnimation from
        // reopening the button, because the flag below is already stored by then.
        if (selected == this.selected) {
            return;
        }
        this.selected = selected;
        if (selected) {
            selectOpenAnimation();
            onOpen.Invoke(this);
        }
        else {
            selectCloseAnimation();
        }
    }

    private void selectOpenAnimation() {
        enterButton.animateIn();
        // While the button is open, the hat button stops reacting and the hat image stops catching
        // raycasts, so the hat no longer receives clicks.
        hatButton.setInteractable(false);
        hatImage.raycastTarget = false;

        audioSource.clip = openSound;
        audioSource.Play();

        var system = EventSystem.current;
        // Moves event-system focus here when opening was triggered from code, so a later keyboard
        // submit reaches this button.
        if (system.currentSelectedGameObject != gameObject) {
            system.SetSelectedGameObject(gameObject, new BaseEventData(system));
        }
    }

    private void selectCloseAnimation() {
        enterButton.animateOut();
        hatButton.setInteractable(true);
        hatImage.raycastTarget = true;

        audioSource.clip = closeSound;
        audioSource.Play();

        // A visible finger hint fades out at once and disables itself when the fade ends.
        if (finger.gameObject.activeSelf) {
            finger.DisableOnFadeOut = true;
            finger.perform(0f, true);
        }
    }

    public void animateIn(float delay = 0) {
        hatButton.show(delay, animateInSound);
    }

    public void animateOut() {
        // Closing first makes the enter button animate out and the close sound play before the hat
        // pops out.
        setSelected(false);
        hatButton.hide();
    }

    public void setData(Level data) {
        // A null level leaves the id null, shows "???" as the name and zero for both goals.
        currentLevelId = data?.levelId;
        currentLevelName = data?.levelName ?? "???";
        passengerGoal = data?.passengerTarget ?? 0;
        timeLimit = data?.timeLimit ?? 0;
        updateDisplay();
    }

    public LevelId? getLevelId() {
        return currentLevelId;
    }

    public bool isSelected() {
        return selected;
    }

    public void setAvailable(bool available) {
        this.available = available;
        updateDisplay();
    }

    public bool isAvailable() {
        return available;
    }

    public void setRating(Rating rating) {
        this.rating = rating;
        updateDisplay();
    }

    public Rating getRating() {
        return rating;
    }

    private void updateDisplay() {
        if (available) {
            levelName.text = currentLevelName;
            statsPanel.SetActive(true);

            // A theme with no hat for the rating yields null, which falls back to the generic
            // available hat.
            hatImage.sprite = hatTheme.hatForRating(rating) ?? hatAvailable;
            backImage.color = Color.white;

            arrows.animating = true;
            passengerLabel.text = passengerGoal.ToString();
            timeLabel.text = timeLimit.ToString();
        }
        else {
            // The locked branch hides the stats panel rather than clearing the passenger and time
            // labels, and greys the back image.
            levelName.text = "world locked".localized();
            statsPanel.SetActive(false);

            hatImage.sprite = hatUnavailable;
            backImage.color = new Color(0.7f, 0.7f, 0.7f);

            arrows.animating = false;
        }

        // The enter button's Button component follows availability in both branches.
        enterButton.setAvailable(available);
    }

    /// <summary>
    /// Used when the previous level has just been completed
    /// </summary>
    public void setRatingAnimated(Rating from, Rating to) {
        StartCoroutine(setRatingAnimatedRoutine(from, to));
    }

    public IEnumerator setRatingAnimatedRoutine(Rating from, Rating to) {
        // The stored rating jumps to the final value at once, while the hat shows the old one and
        // then steps upward. Example: from oneStar to threeStars shows oneStar, then twoStars and
        // threeStars 0.3 seconds apart, each with its theme sound and a pop, raising onHatUpgrade
        // twice. When from equals to, only the first hat is shown.
        rating = to;
        hatButton.showHat(hatForRating(from));
        yield return new WaitForSeconds(0.3f);

        for (Rating rating = from + 1; rating <= to; rating++) {
            hatButton.showHat(hatForRating(rating), hatTheme.soundForRating(rating), true);
            onHatUpgrade.Invoke(this);
            yield return new WaitForSeconds(0.3f);
        }
    }

    private Sprite hatForRating(Rating rating) {
        return hatTheme.hatForRating(rating) ?? hatAvailable;
    }
}

/// <summary>
/// Hat graphic of a level button: it swaps the sprite, plays an optional sound and pop, and pops
/// the whole hat in or out.
/// </summary>
public sealed class LevelButtonHat : MonoBehaviour {
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Image image;
    [SerializeField] private Pop pop;
    [SerializeField] private Button button;

    public void showHat(Sprite hat, AudioClip playSound = null, bool pop = false) {
        image.sprite = hat;
        if (playSound != null) {
            audioSource.clip = playSound;
            audioSource.Play();
        }
        // The pop runs with no delay to mark an upgrade.
        if (pop) {
            this.pop.perform(0);
        }
    }

    public void setInteractable(bool enabled) {
        // Only the Button component is toggled; the GameObject stays visible.
        button.enabled = enabled;
    }

    public void show(float delay = 0, AudioClip playSound = null) {
        StartCoroutine(showRoutine(delay, playSound));
    }

    public IEnumerator showRoutine(float delay = 0, AudioClip playSound = null) {
        // The pop starts with its own delay while the sound waits the same time here, so both
        // begin together.
        pop.perform(delay: delay);
        yield return new WaitForSeconds(delay);
        audioSource.clip = playSound;
        audioSource.Play();
    }

    public void hide(float delay = 0) {
        pop.perform(delay: delay, @out: true);
    }
}
