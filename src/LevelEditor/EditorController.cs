/*
 * Ties the level editor's UI, input, tracks manager, sound, particles and autosave to one current
 * CustomLevel, and switches between editing and play mode. Start wires the callbacks first. It
 * then loads the level from the online JSON, from the autosave, or as a new empty level. Assigning
 * level destroys the previous level and hands the new pieces to the tracks manager and, outside
 * online mode, to autosave. setPlayMode builds a play session by moving the tracks manager's
 * pieces into a container, instantiating a LevelController and hooking up its canvas and game
 * events; leaving play mode tears all of that down again.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LevelEditor {
public class EditorController : MonoBehaviour {

    /// <summary>
    /// Instantiated anew each time play mode is entered, and destroyed each time it is left.
    /// </summary>
    [SerializeField] LevelController levelControlPrefab;

    [Space]
    [SerializeField] LevelEditorUI editorUI;
    [SerializeField] EditorInput input;
    [SerializeField] EditorTracksManager tracksManager;
    [SerializeField] EditorAudio editorAudio;
    [SerializeField] EditorParticles editorParticles;
    [SerializeField] AutoSave autoSave;

    [Space]
    [SerializeField] InputHandler inputHandler;
    [SerializeField] OutlineObjectUnderCursor outlineUnderCursor;
    [SerializeField] CameraHandler cameraHandler;
    #region editor state
    public event Action<bool> onPlayModeChange;
    CustomLevel _level;
    /// <summary>
    /// The old level is destroyed before the new one is stored, so its objects do not linger. The
    /// new value must not be null, because its placedPieces is read at once. In online play the
    /// level is not passed to autosave.
    /// </summary>
    public CustomLevel level { get {
        return _level;
        } set {
            if (_level != null) {
                _level.destroy();
            }
            _level = value;
            tracksManager.setPieces(value.placedPieces);
            if (!playOnlineLevelMode) {
                autoSave.setLevel(value);
            }
        }
    }
    /// <summary>
    /// Static so it can be set before this scene starts. When true, Start loads onlineLevelJson and
    /// presses play at once, a win updates the online rating instead of marking author completion,
    /// and Return goes back to the world scene.
    /// </summary>
    public static bool playOnlineLevelMode = false;
    bool _inPlayMode;
    public bool inPlayMode { get { return _inPlayMode; } }
    /// <summary>
    /// piecesContainer and crashContainer exist only while in play mode and are destroyed when it
    /// ends.
    /// </summary>
    GameObject piecesContainer;
    GameObject crashContainer;
    LevelController levelControl;
    #endregion
    public static string onlineLevelJson;
    public static string onlineLevelId;

    /// <summary>
    /// Camera rig position taken in Start and restored on every mode switch, so each session starts
    /// from the same view.
    /// </summary>
    Vector3 origCamPosition;

    /// <summary>
    /// Fills in any missing references by searching the scene, and logs an error with this
    /// component as context for each one that is still missing. levelControlPrefab is not searched
    /// for.
    /// </summary>
    void OnValidate() {
        if (editorUI == null) {
            editorUI = FindObjectOfType<LevelEditorUI>();
            if (editorUI == null) {
                Debug.LogError("No EditorUI in scene!", this);
            }
        }
        if (input == null) {
            input = FindObjectOfType<EditorInput>();
            if (input == null) {
                Debug.LogError("No EditorInput in scene!", this);
            }
        }
        if (tracksManager == null) {
            tracksManager = FindObjectOfType<EditorTracksManager>();
            if (tracksManager == null) {
                Debug.LogError("No tracksManager script in scene!", this);
            }
        }
        if (editorAudio == null) {
            editorAudio = FindObjectOfType<EditorAudio>();
            if (editorAudio == null) {
                Debug.LogError("No editorAudio script in scene!", this);
            }
        }
        if (editorParticles == null) {
            editorParticles = FindObjectOfType<EditorParticles>();
            if (editorParticles == null) {
                Debug.LogError("No editorParticles script in scene!", this);
            }
        }
        if (inputHandler == null) {
            inputHandler = FindObjectOfType<InputHandler>();
            if (inputHandler == null) {
                Debug.LogError("No inputHandler script in scene!", this);
            }
        }
        if (outlineUnderCursor == null) {
            outlineUnderCursor = FindObjectOfType<OutlineObjectUnderCursor>();
            if (outlineUnderCursor == null) {
                Debug.LogError("No outlineObjectUnderCursor script in scene!", this);
            }
        }
        if (cameraHandler == null) {
            cameraHandler = FindObjectOfType<CameraHandler>();
            if (cameraHandler == null) {
                Debug.LogError("No cameraHandler script in scene!", this);
            }
        }
        if (autoSave == null) {
            autoSave = FindObjectOfType<AutoSave>();
            if (autoSave == null) {
                Debug.LogError("No autoSave script in scene!", this);
            }
        }
    }

    void Start() {
        // Runs before any level is assigned, so the UI events, including onPlayModeToggle, are
        // subscribed before the online branch presses the play button.
        setupCallbacks();

        outlineUnderCursor.enabled = false;
        // Camera.main's parent is treated as the movable camera rig.
        origCamPosition = Camera.main.transform.parent.position;
        inputHandler.hasZoomed = true;
        inputHandler.selectEnabled = false;

        if (playOnlineLevelMode) {
            level = IO.getLevelFromJson(onlineLevelJson);
            editorUI.playButtonPressed();
        } else {
            // The autosaved level takes priority; an empty level is created only when there is
            // none.
            var persistentLevel = autoSave.getPersistentLevel();
            if (persistentLevel != null) {
                level = persistentLevel;
            } else {
                level = new CustomLevel();
            }
        }

    }

    void setupCallbacks() {
        // UI and input read the level through these delegates rather than holding a reference, so
        // after the level is replaced they see the new one.
        editorUI.getCustomLevelFunction = () => {return level;};
        input.getCustomLevelFunction = () => {return level;};

        editorUI.onPlayModeToggle += setPlayMode;

        editorUI.onPieceSelected += (piece, flipped) => {
            // A null piece means the selection was cleared, so the cursor preview is removed
            // rather than set.
            if (piece == null) {
                input.removePiece();
            } else {
                input.setPiece(piece, flipped);
            }
        };
        editorUI.onDeleteSelected += input.toggleDeleteMode;
        editorUI.onLevelLoaded += (newLevel) => {
            level = newLevel;
        };
        editorUI.onNewLevel += () => {
            level = new CustomLevel();
        };

        // Each placed or removed piece fans out to sound, particles and the tracks manager, in the
        // order of subscription.
        input.onPiecePlaced += editorAudio.playBuildSound;
        input.onPieceRemoved += editorAudio.playDemolishSound;
        input.onPiecePlaced += (instance) => {editorParticles.makeParticles(EditorParticles.Type.build, instance.position);};
        input.onPieceRemoved += (instance) => {editorParticles.makeParticles(EditorParticles.Type.demolish, instance.position);};
        input.onPiecePlaced += tracksManager.addPiece;
        input.onPieceRemoved += tracksManager.removePiece;
    }

    void setPlayMode(bool playMode) {
        _inPlayMode = playMode;
        // Teardown reverses the play setup: the controller is destroyed and the static crash
        // parent is cleared along with its container.
        if (!_inPlayMode) {
            Destroy(levelControl.gameObject);
            levelControl = null;
            Wagon.crashParent = null;
            Destroy(crashContainer);
            // DestroyImmediate removes the play-mode piece objects within this call, before
            // toEditorMode and setPieces restore the editor pieces, rather than at the end of the
            // frame.
            DestroyImmediate(piecesContainer);

            outlineUnderCursor.enabled = false;
            Camera.main.GetComponent<CameraHandler>().stopFollowing();
            inputHandler.hasZoomed = true;
            Camera.main.transform.parent.position = origCamPosition;
            inputHandler.selectEnabled = false;

            level.toEditorMode();
            tracksManager.setPieces(_level.placedPieces);
        } else {
            // The tracks manager hands over its pieces, which are activated and reparented under a
            // new container; passing true keeps their world positions.
            piecesContainer = new GameObject("Playmode Pieces Container");
            var moved = tracksManager.releaseForPlaymode();
            foreach (var movedPiece in moved) {
                movedPiece.gameObject.SetActive(true);
                movedPiece.transform.SetParent(piecesContainer.transform, true);
            }
            crashContainer = new GameObject("Crash Container");
            // Wagon's static crashParent points at this container until play mode ends.
            Wagon.crashParent = crashContainer.transform;

            level.toPlayMode();
            // Instantiated after the pieces are moved and level.toPlayMode runs;
            // findStationsCarsAndTrains is called only after that.
            levelControl = Instantiate(levelControlPrefab);

            outlineUnderCursor.enabled = true;
            inputHandler.hasZoomed = true;
            Camera.main.transform.parent.position = origCamPosition;
            inputHandler.selectEnabled = true;
            levelControl.findStationsCarsAndTrains();

            levelControl.setLevelData(_level.properties.name, _level.properties.timeLimit, _level.properties.passengerTarget);
            var canvas = levelControl.GetComponentInChildren<GameCanvas>();
            // Existing listeners are cleared, so only the two handlers added below respond to
            // these events.
            canvas.didRetry.RemoveAllListeners();
            canvas.didReturn.RemoveAllListeners();
            // In online play, Return leaves for the world scene. Otherwise it presses the play
            // button to go back to editing.
            canvas.didReturn.AddListener(() => {
                if (playOnlineLevelMode) {
                    FindObjectOfType<ChangeScene>().goToWorld();
                } else {
                    editorUI.playButtonPressed();
                }
            });
            // Retry clears its own listeners, then leaves and re-enters play mode, so the retry
            // builds a fresh controller, canvas and containers.
            canvas.didRetry.AddListener(() => {
                canvas.didRetry.RemoveAllListeners();
                setPlayMode(false);
                setPlayMode(true);
            });

            // Offline, a win marks the level as completed by its author. Online, the stored rating
            // is replaced only when the new one compares greater, so an equal rating is kept.
            levelControl.onGameWin += (rating) => {
                if (!playOnlineLevelMode) {
                    level.properties.completedByAuthor = true;
                } else {
                    var data = Data.data();
                    Rating oldRating = data.getOnlineRating(onlineLevelId);
                    if (oldRating < rating) {
                        data.setOnlineRating(onlineLevelId, rating);
                    }
                }
            };
            // Passenger counts are added to saved data only in online play.
            levelControl.onTransportPassengers += (count) => {
                if (playOnlineLevelMode) {
                    Data.data().changeOnlinePassengersTransported(count);
                }
            };

            // The controller is activated only after its level data and handlers are set.
            levelControl.gameObject.SetActive(true);

            var music = levelControl.GetComponentInChildren<AudioHandler>();
            music.playMusic(level.theme.music, true);

            // Objects tagged Music follow the sound preference.
            var licensedSounds = GameObject.FindGameObjectsWithTag("Music");
            // Each AudioSource tagged Music is enabled only when the sound preference is on.
            foreach (var l in licensedSounds) {
                var audioSource = l.GetComponent<AudioSource>();
                audioSource.enabled = (Preferences.soundsEnabled == Preferences.SoundSetting.on);
            }
        }

        // Raised after either branch finishes, so listeners such as EditorMusic see the fully
        // built or fully torn-down state.
        onPlayModeChange?.Invoke(_inPlayMode);
    }
}}
