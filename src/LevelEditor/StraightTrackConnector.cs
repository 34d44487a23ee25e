using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// Manages trackConnector to be restricted to only connect with StraightTrack pieces
    /// </summary>

    [RequireComponent( typeof( TrackConnector ) )]
    public class StraightTrackConnector : MonoBehaviour
    {


    } //class
} //namespace
