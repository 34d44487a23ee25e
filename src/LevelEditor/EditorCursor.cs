/*
 * Keeps one preview object under the mouse: a bulldozer in delete mode, an inert copy of the
 * selected piece while placing, or that copy outlined as an error. Each setter replaces the
 * previous object. removeCursor also undoes the error outline and the hidden system cursor left by
 * the other modes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelEditor {
public class EditorCursor : MonoBehaviour {
    [SerializeField] GameObject bulldozerPrefab;

    [Space]
    [SerializeField] EditorOutline outline;

    private GameObject _cursorObject;
    public GameObject cursorObject { get { return _cursorObject; } }

    /// <summary>
    /// True only when an object exists and its error state matches the argument. While an error
    /// preview is shown, the default call returns false, which makes placement rebuild a normal
    /// preview.
    /// </summary>
    public bool hasCursorObject(bool isErrorCursor = false) {
        return _cursorObject != null && isErrorCursor == errorMode;
    }
    bool deleteMode;
    bool errorMode;

    void OnValidate() {
        if (bulldozerPrefab == null) {
            Debug.Log("No bulldozer model prefab set", this);
        }
        if (outline == null) {
            outline = GetComponent<EditorOutline>();
        }
    }

    void Update() {
        if (deleteMode) {
            // In delete mode the system cursor appears only over UI; elsewhere the bulldozer
            // stands in for it.
            Cursor.visible = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }
    }

    public void setDeleteCursor() {
        if (_cursorObject != null) {
            Destroy(_cursorObject);
        }
        _cursorObject = Instantiate(bulldozerPrefab, transform, false);
        deleteMode = true;

        Cursor.visible = false;
    }

    public void setPieceAsCursor(Piece piece, bool flipped = false) {
        removeCursor();

        _cursorObject = instantiatePiece(piece);
        // Every script on the copy is disabled, so the preview only shows the piece and runs none
        // of its behaviour.
        foreach (var behaviour in _cursorObject.GetComponentsInChildren<MonoBehaviour>()) {
            behaviour.enabled = false;
        }

        _cursorObject.transform.localScale = EditorUtils.setFlip(_cursorObject.transform.localScale, flipped);
    }
    public void setpieceAsErrorCursor(Piece piece, bool flipped = false) {
        // A normal preview is rebuilt first, then flagged and outlined in the deletion style.
        setPieceAsCursor(piece, flipped);
        errorMode = true;
        outline.outlineObject(_cursorObject, EditorOutline.OutlineType.deletion);
    }

    GameObject instantiatePiece(Piece piece) {
        if (piece.editorSubstitute != null) {
            return Instantiate(piece.editorSubstitute, transform, false);
        } else {
            var pieceObject = Instantiate(piece.prefab, transform, false);
            // Every child of a prefab copy is moved to the Default layer; editor substitutes keep
            // their own layers.
            foreach (var transf in pieceObject.GetComponentsInChildren<Transform>()) {
                transf.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            return pieceObject;
        }
    }

    public void removeCursor() {
        if (_cursorObject != null) {
            Destroy(_cursorObject);
        }
        if (errorMode) {
            outline.removeOutline();
            errorMode = false;
        }
        if (deleteMode) {
            Cursor.visible = true;
            deleteMode = false;
        }
    }

    public void moveCursor(Vector3 position, float rotation) {
        _cursorObject.transform.position = position;
        // Only the yaw changes; the other two angles are kept.
        _cursorObject.transform.eulerAngles = _cursorObject.transform.eulerAngles.set(y: rotation);
    }
}}
