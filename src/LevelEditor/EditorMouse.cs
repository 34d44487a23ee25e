/*
 * Casts rays from the mouse to find the point on the editor plane or the placed piece under the
 * cursor, and tracks whether the current left-button press has become a drag. The drag state is
 * refreshed in Update and again whenever isMouseDragging is read, so callers get this frame's
 * value whatever the script order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelEditor {
public class EditorMouse : MonoBehaviour {
    [SerializeField] Camera camera;

    int planeLayer;
    int instanceLayer;

    Vector2 _clickStart;
    public Vector2 clickStart {
        get {
            return _clickStart;
        }
    }

    bool _isMouseDragging;
    public bool isMouseDragging {
        get {
            checkMouseDrag();
            return _isMouseDragging;
        }
    }

    const float dragThreshold = 5f;

    void OnValidate() {
        if (camera == null) {
            camera = Camera.main;
        }
    }

    void Awake() {
        // Layer indices become single-bit masks for Physics.Raycast.
        planeLayer = 1 << LayerMask.NameToLayer("EditorPlane");
        instanceLayer = 1 << LayerMask.NameToLayer("PieceInstance");
    }


    void Update() {
        checkMouseDrag();
    }

    void checkMouseDrag() {
        if (Input.GetMouseButtonDown(0)) {
            _isMouseDragging = false;
            _clickStart = Input.mousePosition;
        }
        // A press turns into a drag once the pointer moves more than 5 pixels from where it went
        // down, so 3 pixels still counts as a click. The flag stays set after release until the
        // next press.
        if (Input.GetMouseButton(0) && Vector2.Distance(Input.mousePosition, _clickStart) > dragThreshold) {
            _isMouseDragging = true;
        }
    }

    public Vector3? findPositionOnPlane(Vector2 mousePosition, bool snap) {
        var ray = camera.ScreenPointToRay(mousePosition);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, maxDistance: Mathf.Infinity, layerMask: planeLayer)) {
            var position = hitInfo.point;
            if (snap) {
                position = EditorUtils.snapVectorToGrid(position);
            }
            return position;
        }
        return null;
    }

    public PieceInstance findInstanceUnderCursor(Vector2 mousePosition, List<PieceInstance> instances) {
        var ray = camera.ScreenPointToRay(mousePosition);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, maxDistance: Mathf.Infinity, layerMask: instanceLayer)) {
            GameObject hitObject = hitInfo.collider.gameObject;
            // The collider hit may belong to a child object, so the instance whose root contains
            // it is returned, or null when no listed instance matches.
            return instances.Find(instance => {
                return hitObject.transform.IsChildOf(instance.gameObject.transform);
            });
        } else {
            return null;
        }
    }
}}
