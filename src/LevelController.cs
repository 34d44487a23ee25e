/*
 * Runs one level from start to win or loss: it prepares the in-game canvas, counts down the time
 * limit, sums transported passengers against the goal and turns a crash or the time running out
 * into game over. Stations and trains report through listeners registered in Start, which lead to
 * didTransportPassengers and didCrash. Both outcomes pass through setGameEnded, which sets
 * hasEnded so that the timer and later reports stop changing the outcome, and which pauses every
 * station, train and car. An optional delegate can skip the intro and run its own routines first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public sealed class LevelController : MonoBehaviour {
    /// <summary>
    /// When null, the intro always shows and no extra win, lose or passenger routines run.
    /// </summary>
    public LevelControllerDelegate delegation;
    public event System.Action<int> onTransportPassengers;
    [SerializeField] private GameCanvas ui;

    public bool levelEditorMode;
    [SerializeField] private LevelId levelId;
    [SerializeField] private string levelName;
    [SerializeField] private int timeLimit = 30;
    [SerializeField] private int passengerGoal = 50;

    public Train followTrain;
    public float followTime;

    [SerializeField] private Station[] stations;
    [SerializeField] private Train[] trains;
    [SerializeField] private Car[] cars;

    private int timePassed;
    private float timer;
    private bool isPaused;
    private bool hasEnded;
    private int passengersTransported;

    /// <summary>
    /// Set only by winLevel; when it is non-null it replaces the time-based rating.
    /// </summary>
    private Rating? overrideRating = null;

    public void findUi() {
        ui = UnityEngine.Object.FindObjectOfType<GameCanvas>();
    }

    /// <summary>
    /// The Train search also finds cars, so each result is split: cars go to cars and everything
    /// else to trains. Only the trains array gets crash listeners in Start and is exploded when
    /// time runs out, while setGameRunning pauses both.
    /// </summary>
    public void findStationsCarsAndTrains() {
        stations = UnityEngine.Object.FindObjectsOfType<Station>();
        var allVehicles = UnityEngine.Object.FindObjectsOfType<Train>();
        var trainsList = new System.Collections.Generic.List<Train>();
        var carsList = new System.Collections.Generic.List<Car>();
        for (int i = 0; i < allVehicles.Length; i++) {
            if (allVehicles[i] is Car) {
                carsList.Add((Car) allVehicles[i]);
            }
            else {
                trainsList.Add(allVehicles[i]);
            }
        }
        trains = trainsList.ToArray();
        cars = carsList.ToArray();
    }

    public void setLevelData(string levelName, int timeLimit, int passengerGoal) {
        this.levelName = levelName;
        this.timeLimit = timeLimit;
        this.passengerGoal = passengerGoal;
    }

    private void Start() {
        parepareUI();

        for (int i = 0; i < stations.Length; i++) {
            stations[i].onPassengersTransported.AddListener(didTransportPassengers);
        }

        for (int i = 0; i < trains.Length; i++) {
            trains[i].onCrash.AddListener(didCrash);
        }

        if (followTrain != null) {
            Camera.main.GetComponent<CameraHandler>().startFollowing(followTrain.gameObject, followTime);
        }

        // ChangeScene is added when missing because retryLevel and returnToLevelSelect fetch it
        // with GetComponent.
        if (GetComponent<ChangeScene>() == null) {
            gameObject.AddComponent<ChangeScene>();
        }

        // Tracks are connected only when this code creates the TracksManager; an existing one is
        // left as it is.
        if (GetComponent<TracksManager>() == null) {
            gameObject.AddComponent<TracksManager>().connectAllTracks(levelEditorMode ? PlayMode.levelEditor : PlayMode.classic);

        }
        // CombineStatic is added on every Start, without the presence check used for the other two
        // components.
        var combineStatic = gameObject.AddComponent<CombineStatic>();
        combineStatic.combine();
    }

    private void parepareUI() {
        ui.setTimeLimit(timeLimit);
        ui.setTimeLeft(timeLimit);
        ui.setPassengerTarget(passengerGoal);
        ui.setTotalCoins(Data.data().loadCoins());
        ui.setPassengers(0, animated: false);
        ui.setCoinsGained(0, animated: false);
        ui.didPause.AddListener(() => setPaused(true));
        ui.didContinue.AddListener(() => setPaused(false));

        // World music, ambience, hat theme and name come from the world data only outside editor
        // mode and for a level id the world controller accepts. Editor mode names the level from
        // the serialized levelName instead.
        if (!levelEditorMode && Data.data().worldController.levelIdIsValid(levelId)) {
            var worldId = Data.data().worldController.worldIdForLevel(levelId);
            var world = Data.data().worldController.worldDataForId(worldId.Value);
            ui.audioHandler.playMusic(world.music, loop: true);
            ui.audioHandler.playAmbience(world.ambience);
            ui.setHatTheme(world.hats);
            ui.setLevelName(Data.data().worldController.levelForId(levelId).levelName);
        }

        if (levelEditorMode) {
            ui.setLevelName(levelName);
        }
        else {
            // Retry and return are wired only outside editor mode.
            ui.didRetry.AddListener(retryLevel);
            ui.didReturn.AddListener(returnToLevelSelect);
        }

        // The intro is skipped only when a delegate exists and declines it.
        if (delegation != null && !delegation.shouldShowIntro()) {
            return;
        }

        ui.showIntro();
    }

    private void Update() {
        updateTime();
        if (Debug.isDebugBuild) {
            if (Input.GetKey("w") && Input.GetKey("i") && Input.GetKeyDown("n")) {
                winLevel(Rating.threeStars);
            }
        }
    }

    private void updateTime() {
        // Nothing counts while paused or after the game has ended.
        if (isPaused || hasEnded) {
            return;
        }
        timer += Time.deltaTime;
        // The timer keeps its fractional remainder after a whole second is counted, so time does
        // not drift. Example: with a limit of 30, the display shows 29 after the first second, and
        // the thirtieth second starts the time-up game over, after which hasEnded stops the
        // counting.
        if (timer > 1) {
            timer--;
            timePassed++;
            ui.setTimeLeft(timeLimit - timePassed);
            if (timePassed == timeLimit) {
                StartCoroutine(gameOverRoutine(timeUp: true));
            }
        }
    }

    private IEnumerator gameOverRoutine(bool timeUp) {
        // Ending first pauses the world and blocks further passenger and crash handling while the
        // delegate routine runs.
        setGameEnded();

        if (delegation != null) {
            yield return delegation.gameLoseRoutine();
        }

        ui.showGameOver(timeUp);
        ui.audioHandler.playGameOver();

        if (timeUp) {
            yield return explodeAllTrains();
        }
    }

    public void didCrash(Transform target) {
        // The crashed object may not carry the train itself, therefore we look in the parent and children
        var crashedTrain = target.GetComponentInParent<Train>();

        if (crashedTrain == null) {
            crashedTrain = target.parent != null ? target.parent.GetComponentInChildren<Train>() : null;
        }

        if (crashedTrain != null) {
            // Fatalities are recorded for every crash with passengers aboard, including crashes
            // after the game ended, since the hasEnded check comes later.
            int passengersAboard = 0;
            foreach (Wagon wagon in crashedTrain.wagons) {
                passengersAboard += wagon.passengers;
            }

            if (passengersAboard > 0) {
                Data.data().addFatalities(passengersAboard);
            }
        }

        if (crashedTrain == null) {
            Debug.Log("Crashed Train: " + target.name + " couldn't do passenger detection properly. Is this supposed to happen?");
        }

        if (hasEnded) {
            return;
        }
        StartCoroutine(gameOverRoutine(timeUp: false));
        // The camera follows the crash site indefinitely and without an instant jump.
        var handler = Camera.main.GetComponent<CameraHandler>();
        if (handler != null) {
            handler.startFollowing(target.gameObject, float.MaxValue, instant: false);
        }

        var shake = Camera.main.GetComponent<Shake>();
        if (shake != null) {
            shake.perform();
        }
    }

    public void didTransportPassengers(int count) {
        if (hasEnded) {
            return;
        }
        // The coins gained shown always equal the passengers transported.
        passengersTransported += count;
        ui.setPassengers(passengersTransported, animated: true);
        ui.setCoinsGained(passengersTransported, animated: true);
        if (delegation != null) {
            delegation.passengersUpdated(passengersTransported);
        }
        // StartCoroutine runs gameWinRoutine up to its first yield at once, so hasEnded is set
        // before this method returns and later reports are ignored.
        if (passengersTransported >= passengerGoal) {
            StartCoroutine(gameWinRoutine());
        }
        if (levelEditorMode && onTransportPassengers != null) {
            onTransportPassengers(count);
        }
    }

    public event System.Action<Rating> onGameWin;

    private IEnumerator gameWinRoutine() {
        setGameEnded();

        // Progress is saved before the delegate routine and the win screen, using the time passed
        // at the moment of winning.
        saveCompletion();

        if (delegation != null) {
            yield return delegation.gameWinRoutine();
        }

        ui.showWin(currentRating());
        ui.audioHandler.playWin();
    }

    private Rating currentRating() {
        if (overrideRating != null) {
            return overrideRating.Value;
        }
        // Stars come from the seconds left. Example: with a limit of 60, 35 passed leaves 25 for
        // three stars, 45 passed leaves 15 for two, 55 passed leaves 5 for one, and no time left
        // gives notCompleted.
        int timeSurplus = timeLimit - timePassed;
        if (timeSurplus > 20) {
            return Rating.threeStars;
        }
        if (timeSurplus > 10) {
            return Rating.twoStars;
        }
        if (timeSurplus > 0) {
            return Rating.oneStar;
        }
        return Rating.notCompleted;
    }

    private void setGameEnded() {
        // The guard keeps a second ending from pausing the world again.
        if (hasEnded) {
            return;
        }
        hasEnded = true;
        setGameRunning(false);
    }

    public void setPaused(bool paused) {
        if (hasEnded) {
            return;
        }
        // The canvas may refuse the change; then the pause state and the world stay as they are.
        var accepted = ui.setPaused(paused);
        if (!accepted) {
            return;
        }
        isPaused = paused;
        setGameRunning(!paused);
    }

    private void setGameRunning(bool running) {
        for (int i = 0; i < stations.Length; i++) {
            stations[i].paused = !running;
        }
        for (int i = 0; i < trains.Length; i++) {
            trains[i].paused = !running;
        }
        for (int i = 0; i < cars.Length; i++) {
            cars[i].paused = !running;
        }
    }

    public void retryLevel() {
        GetComponent<ChangeScene>().reloadCurrentScene();
    }

    public void returnToLevelSelect() {
        StartCoroutine(returnToLevelSelectRoutine());
    }

    private IEnumerator returnToLevelSelectRoutine() {
        ui.fadeOut();
        // The camera drop plays only when the camera has a parent carrying DropIn3D, and the scene
        // change waits for its duration.
        if(Camera.main.transform.parent != null){
          DropIn3D cameraDrop = Camera.main.transform.parent.gameObject.GetComponent<DropIn3D>();
          if (cameraDrop != null) {
            cameraDrop.perform(0, @out: true);
            yield return new WaitForSeconds(cameraDrop.duration);
          }
        }
        GetComponent<ChangeScene>().goToLevelSelect(fast: false);
    }

    private IEnumerator explodeAllTrains() {
        // Trains crash one at a time, 0.4 seconds apart, after a first 0.4-second pause; cars are
        // not included.
        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < trains.Length; i++) {
            trains[i].crash();
            yield return new WaitForSeconds(0.4f);
        }
    }

    private void saveCompletion() {
        // Editor mode reports the rating through onGameWin and saves nothing.
        if (levelEditorMode) {
            if (onGameWin != null) {
                onGameWin(currentRating());
            }
            return;
        }

        var data = Data.data();
        if (!data.worldController.levelIdIsValid(levelId)) {
            return;
        }

        var thisRating = currentRating();
        var previousRating = data.getRating(levelId);
        // A rating is stored only when it beats the saved one, and only then is the just-completed
        // record set with the old rating. Coins and the completion call below happen on every win
        // for a valid level id.
        if (previousRating < thisRating) {
            data.setRating(levelId, thisRating);
            data.justCompletedLevel = new SaveFile.JustCompletedLevel() {
                levelId = levelId,
                previousRating = previousRating
            };
        }
        data.changeCoins(passengersTransported);
        data.levelCompleted(levelId);
    }

    public void winLevel(Rating? rating) {
            // A null rating clears the override, so the time-based rating applies.
            overrideRating = rating;
            StartCoroutine(gameWinRoutine());
    }
}
