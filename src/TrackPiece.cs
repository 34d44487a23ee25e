/*
 * Its two end connectors. A connector equal to startConnector links the piece's first point.
 */
using UnityEngine;

public class TrackPiece : MonoBehaviour {
	public TrackConnector startConnector;
	public TrackConnector endConnector;
}
