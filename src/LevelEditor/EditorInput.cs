/*
 * Turns mouse input into editor actions each frame in one of three modes: delete, place or
 * inspect. Delete mode removes the piece under the cursor together with the trains or cars
 * attached to it. Place mode snaps and checks the selected piece and places it on a click. Inspect
 * mode outlines pieces that have an interaction and passes clicks to the InteractionManager. The
 * level is read through getCustomLevelFunction, which must be set before the first Update. Each
 * placement or removal is reported through onPiecePlaced and onPieceRemoved.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelEditor {
[RequireComponent(typeof(InteractionManager))]
[RequireComponent(typeof(EditorOutline))]
[RequireComponent(typeof(EditorMouse))]
[RequireComponent(typeof(EditorCursor))]
public class EditorInput : MonoBehaviour {
    [SerializeField] InteractionManager interactionManager;
    [SerializeField] EditorOutline outline;
    [SerializeField] EditorMouse mouse;
    [SerializeField] EditorCursor cursor;

    [SerializeField] TrainPlacement trainPlacement;
    [SerializeField] TrackPlacement trackPlacement;
    [SerializeField] CarPlacement carPlacement;

    [SerializeField] InputHandler inputHandler;

    /// <summary>
    /// A non-null selectedPiece means place mode unless deleteMode is set. currentRotation is the
    /// yaw in degrees.
    /// </summary>
    Piece selectedPiece;
    float currentRotation;
    bool flippedPiece;

    bool deleteMode;

    public Func<CustomLevel> getCustomLevelFunction;

    void OnValidate() {
        if (outline == null) {
            outline = GetComponent<EditorOutline>();
        }
        if (mouse == null) {
            mouse = GetComponent<EditorMouse>();
        }
        if (interactionManager == null) {
            interactionManager = GetComponent<InteractionManager>();
        }
        if (cursor == null) {
            cursor = GetComponent<EditorCursor>();
        }
        if (trainPlacement == null) {
            trainPlacement = FindObjectOfType<TrainPlacement>();
            if (trainPlacement == null) {
                Debug.LogError("No trainPlacement script in scene!", this);
            }
        }
        if (trackPlacement == null) {
            trackPlacement = FindObjectOfType<TrackPlacement>();
            if (trackPlacement == null) {
                Debug.LogError("No trackPlacement script in scene!", this);
            }
        }
        if (carPlacement == null) {
            carPlacement = FindObjectOfType<CarPlacement>();
            if (carPlacement == null) {
                Debug.LogError("No carPlacement script in scene!", this);
            }
        }
        if (inputHandler == null) {
            inputHandler = FindObjectOfType<InputHandler>();
            if (inputHandler == null) {
                Debug.LogError("No inputHandler script in scene!", this);
            }
        }
    }

    public Piece SelectedPiece {
        get {
            return selectedPiece;
        }
        set {
            selectedPiece = value;
        }
    }

    public event Action<PieceInstance> onPiecePlaced;
    public event Action<PieceInstance> onPieceRemoved;

    public void setDeleteMode(bool delete) {
        // Acts only on a real change, so setting the same value again does not rebuild the
        // bulldozer cursor.
        if (deleteMode && !delete) {
            disableDeleteMode();
        } else if (!deleteMode && delete) {
            setDeleteMode();
        }
    }

    public void toggleDeleteMode() {
        if (deleteMode) {
            disableDeleteMode();
        } else {
            setDeleteMode();
        }
    }

    void setDeleteMode() {
        deleteMode = true;
        cursor.setDeleteCursor();
        // While deleting, camera movement is off and any open interaction is closed.
        inputHandler.movementEnabled = false;
        interactionManager.stopInteraction();
    }

    void disableDeleteMode() {
        cursor.removeCursor();
        outline.removeOutline();
        inputHandler.movementEnabled = true;
        deleteMode = false;
    }

    public void setPiece(Piece piece, bool flipped = false) {
        // Picking a piece leaves delete mode, resets rotation to 0 and closes any open
        // interaction.
        if (deleteMode) {
            disableDeleteMode();
        }
        SelectedPiece = piece;
        flippedPiece = flipped;
        cursor.setPieceAsCursor(piece, flipped);
        currentRotation = 0;
        interactionManager.stopInteraction();
    }
    public void removePiece() {
        cursor.removeCursor();
        SelectedPiece = null;
    }

    /// <summary>
    /// Leaves delete and place modes so that no preview, outline or disabled camera movement
    /// outlasts this component.
    /// </summary>
    void OnDisable() {
        interactionManager.stopInteraction();
        if (deleteMode) {
            disableDeleteMode();
        }
        if (SelectedPiece) {
            removePiece();
        }
    }

    void Update() {
        // Delete mode takes precedence over a selected piece. With neither, the editor is
        // inspecting.
        if (deleteMode) {
            deleteModeBlock();
        } else if (SelectedPiece != null) {
            placeModeBlock();
        } else {
            inspectModeBlock();
        }
    }

    void deleteModeBlock() {
        // The bulldozer follows the unsnapped plane point even when the level is empty or the
        // pointer is over UI.
        Vector3? position = mouse.findPositionOnPlane(Input.mousePosition, snap: false);
        if (position != null) {
            cursor.moveCursor(position.Value, 0);
        }
        if (!getCustomLevelFunction().placedPieces.Any()) {
            return;
        }
        // A pointer over UI never deletes what lies behind it.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        PieceInstance instance = mouse.findInstanceUnderCursor(Input.mousePosition, getCustomLevelFunction().placedPieces);
        if (instance != null) {
            outline.outlineObject(instance.gameObject, EditorOutline.OutlineType.deletion);

            // A fresh press deletes. Holding the button during a drag deletes each piece swept
            // over, one per frame, because && binds tighter than ||.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) && mouse.isMouseDragging) {
                // Trains on a removed track and cars on a removed road are removed first, each
                // with its own event, so no vehicle is left on a piece that is gone.
                if (instance.piece.type == PieceType.track) {
                    var attachedTrains = TrainPlacement.findAttachedTrains(instance, getCustomLevelFunction());
                    foreach (var train in attachedTrains) {
                        getCustomLevelFunction().removePlacedPiece(train);
                        onPieceRemoved(train);
                    }
                }
                if (instance.piece.type == PieceType.road) {
                    var attachedCars = CarPlacement.findAttachedCars(instance, getCustomLevelFunction());
                    foreach (var car in attachedCars) {
                        getCustomLevelFunction().removePlacedPiece(car);
                        onPieceRemoved(car);
                    }
                }
                getCustomLevelFunction().removePlacedPiece(instance);
                onPieceRemoved(instance);
            }
        } else {
            outline.removeOutline();
        }
    }

    void placeModeBlock() {
        Vector3? position = mouse.findPositionOnPlane(Input.mousePosition, SelectedPiece.snap);
        if (position != null) {
            // Returning here also skips the right-click rotation at the end, so the piece cannot
            // be rotated while the pointer is over UI.
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            Vector3 pos = position.Value;
            bool goodPlace = true;

            // After an error preview, the default hasCursorObject() is false, so a normal preview
            // is rebuilt on the frame the position becomes valid again.
            if (!cursor.hasCursorObject()) {
                cursor.setPieceAsCursor(SelectedPiece, flippedPiece);
            }
            cursor.moveCursor(pos, currentRotation);

            if (SelectedPiece.type == PieceType.train) {
                // Trains and cars are valid only where their placement helper allows them; when
                // valid, the preview model is snapped onto the track or road.
                if (!trainPlacement.canPlaceTrain(SelectedPiece, pos, currentRotation)) {
                    goodPlace = false;
                } else {
                    trainPlacement.snapTrainModel(SelectedPiece, pos, currentRotation, cursor.cursorObject);
                }
            } else if (SelectedPiece.type == PieceType.car) {
                if (!carPlacement.canPlaceCar(SelectedPiece, pos, currentRotation)) {
                    goodPlace = false;
                } else {
                    carPlacement.snapCarModel(SelectedPiece, pos, currentRotation, cursor.cursorObject);
                }
            } else if (SelectedPiece.type == PieceType.track || SelectedPiece.type == PieceType.trackSwitch || SelectedPiece.type == PieceType.road) {
                // Tracks, switches and roads snap to neighbouring track while the preview is
                // hidden; the preview is then shown again at the snapped position.
                cursor.cursorObject.SetActive(false);
                pos = trackPlacement.snapTrackToTrack(SelectedPiece, pos, currentRotation, flippedPiece);
                cursor.cursorObject.SetActive(true);
                cursor.moveCursor(pos, currentRotation);

                if (!trackPlacement.canPlaceTrack(SelectedPiece, pos, currentRotation, flippedPiece)) {
                    goodPlace = false;
                }
            }

            // The duplicate check applies to every piece type, after any type-specific snapping.
            if (PiecePlacement.isPieceDuplicatePlacement(getCustomLevelFunction().placedPieces, SelectedPiece, pos, currentRotation, flippedPiece)) {
                goodPlace = false;
            }

            if (!goodPlace) {
                cursor.setpieceAsErrorCursor(SelectedPiece, flippedPiece);
                // The same ray already hit the plane above, so the unsnapped call also returns a
                // point; the error preview sits at the raw mouse point.
                cursor.moveCursor(mouse.findPositionOnPlane(Input.mousePosition, snap: false).Value, currentRotation);
            } else if (Input.GetMouseButtonUp(0) && !mouse.isMouseDragging) {
                cursor.cursorObject.SetActive(false);
                if (SelectedPiece.type == PieceType.train) {
                    // Trains and cars are created and added to the level by their placement
                    // helpers. Other pieces are built here and added directly.
                    PieceInstance instance = trainPlacement.placeTrain(SelectedPiece, pos, currentRotation, getCustomLevelFunction());
                    onPiecePlaced(instance);
                } else if (SelectedPiece.type == PieceType.car) {
                    PieceInstance instance = carPlacement.placeCar(SelectedPiece, pos, currentRotation, getCustomLevelFunction());
                    onPiecePlaced(instance);
                } else {
                    PieceInstance instance = new PieceInstance(SelectedPiece) {
                        position = pos,
                        rotation = currentRotation,
                        flipped = flippedPiece
                    };
                    getCustomLevelFunction().placePiece(instance);
                    onPiecePlaced(instance);
                }
                cursor.cursorObject.SetActive(true);
            }
        }

        if (Input.GetMouseButtonDown(1)) {
            rotatePiece();
        }
    }

    void rotatePiece() {
        // Each right-click adds 90 degrees, wrapped with a range of 180 for symmetrical pieces and
        // 360 for others.
        currentRotation = EditorUtils.wrapRotation(currentRotation + 90f, SelectedPiece.symmetrical ? 180 : 360);
    }

    void inspectModeBlock() {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        PieceInstance instance = mouse.findInstanceUnderCursor(Input.mousePosition, getCustomLevelFunction().placedPieces);
        if (instance != null) {
            // Only pieces whose type has an interaction are outlined and clickable.
            if (interactionManager.hasInteraction(instance.piece.type)) {
                outline.outlineObject(instance.gameObject, EditorOutline.OutlineType.interaction);
                if (Input.GetMouseButtonUp(0) && !mouse.isMouseDragging) {
                    interactionManager.interact(instance, Input.mousePosition);
                }
            }
        } else {
            outline.removeOutline();
            // A press on empty space closes any open interaction.
            if (Input.GetMouseButtonDown(0)) {
                interactionManager.stopInteraction();
            }
        }
    }
}}
