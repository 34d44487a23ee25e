/*
 * Sets a LayoutElement's preferred width or height to a fraction of another RectTransform's size,
 * clamped to a range, and recomputes it whenever the screen size along that axis changes, in edit
 * mode too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace World {
[ExecuteInEditMode]
[RequireComponent(typeof(LayoutElement))]
public class PreferredDimensionAsRatio : MonoBehaviour {
    public enum Axis { Horizontal, Vertical }

    public Axis axis;
    [Tooltip("How much of the containing RectTransform should this element fill?")]
    [Range(0f, 1f)]
    public float ratio = 0.5f;
    public float min = 0;
    public float max = 600;

    [Tooltip("The RectTransform to compare against when calculating new width/height")]
    public RectTransform containingRectTransform;

    float currentScreenDimension;
    private LayoutElement layoutElement;

    private void Start() {
        layoutElement = GetComponent<LayoutElement>();
        resize();
    }

    private void Update() {
        // Only a screen size change triggers a resize; a change to the containing rect alone does
        // not.
        if (currentScreenDimension != getRelevantScreenDimension(axis)) {
            resize();
        }
    }

    void resize() {
        currentScreenDimension = getRelevantScreenDimension(axis);
        float containingRectDimension = getRelevantDimension(containingRectTransform.rect, axis);
        // Max is applied last, so it wins if min exceeds max. With ratio 0.5, a 1000-wide
        // container gives 500; a 1600-wide one gives 800, clamped to 600.
        float newDimension = Mathf.Min(Mathf.Max(containingRectDimension * ratio, min), max);
        if (axis == Axis.Horizontal) {
            layoutElement.preferredWidth = newDimension;
        } else {
            layoutElement.preferredHeight = newDimension;
        }
    }

    private static float getRelevantDimension(Rect rect, Axis axis) {
        return axis == Axis.Horizontal ? rect.width : rect.height;
    }

    private static float getRelevantScreenDimension(Axis axis) {
        return axis == Axis.Horizontal ? Screen.width : Screen.height;
    }
}
}
