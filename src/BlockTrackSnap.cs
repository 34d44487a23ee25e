using UnityEngine;

/// <summary>
/// Marker: a track placement touching a connector with this component is refused.
/// </summary>
public class BlockTrackSnap : MonoBehaviour {
}
