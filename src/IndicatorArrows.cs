/*
 * Only holds a public animating flag for other code to read.
 */
using UnityEngine;

public class IndicatorArrows : MonoBehaviour {
	public bool animating;
}
