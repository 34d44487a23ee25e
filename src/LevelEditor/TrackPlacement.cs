using System.Linq;
using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// MonoBehaviour to help manage track snapping and placing based on the properties of the track connectors, and availability of any blocks or snaps.
    /// </summary>
    public class TrackPlacement : MonoBehaviour
    {
        [SerializeField] EditorTracksManager tracksManager;

        void OnValidate()
        {
            if(tracksManager == null)
            {
                tracksManager = FindObjectOfType<EditorTracksManager>();
                if(tracksManager == null)
                {
                    Debug.LogError( "No tracksManager script in scene!", this );
                }
            }
        }



        /// <summary>
        /// Returns the grid position near the given position where the piece meets enough existing
        /// connectors, or the original position when none does.
        /// </summary>
        public Vector3 snapTrackToTrack( Piece piece, Vector3 position, float rotation, bool flipped )
        {
            var tuples = tracksManager.tuples;
            GameObject gPiece = GameObject.Instantiate<GameObject>( piece.prefab );
            // The test copy is created far away so its connectors are classified before it is
            // moved near the target.
            gPiece.transform.position = new Vector3( 100, 100, 100 );
            gPiece.transform.eulerAngles = gPiece.transform.eulerAngles.set( null, rotation, null );
            gPiece.transform.localScale = gPiece.transform.localScale.setFlip( flipped );

            var connectors = gPiece.GetComponentsInChildren<TrackConnector>();
            var open = new System.Collections.Generic.List<TrackConnector>();

            Vector3 origin = position;

            // Only connectors that match nothing at that far position are tried later, so the
            // copy's own connectors are left out.
            foreach(var item in connectors)
            {
                TrackConnector[] matches = item.matchingConnectors( PlayMode.classic );
                if(matches[ 0 ] == null)
                {
                    open.Add( item );
                }
            }

            Vector3 result = origin;
            // Tries a 3x3 set of offsets from -0.5 to +0.5 on X and Z, each snapped to the grid.
            for(int x = -1 ;x < 2;x++ )
            {
                for(int z = -1 ;z < 2;z++ )
                {
                    gPiece.transform.position = origin.set( origin.x + (x * 0.5f), null, origin.z + (z * 0.5f) );
                    gPiece.transform.position = gPiece.transform.position.snapVectorToGrid();

                    // Roads need two new connector matches and other pieces need one; the counter
                    // is reset for each offset.
                    int minOpenMatchingConnectors = piece.type == PieceType.road ? 2 : 1;

                    foreach(var connector in open)
                    {
                        TrackConnector[] matches = connector.matchingConnectors( PlayMode.classic );
                        if(matches[ 0 ] != null)
                        {
                            minOpenMatchingConnectors--;
                            if(minOpenMatchingConnectors <= 0)
                            {
                                // Later offsets in the loop order overwrite earlier ones, so the
                                // last qualifying offset wins.
                                result = gPiece.transform.position;
                            }

                        }
                    }
                } //for
            }//for

            // DestroyImmediate is used so the temporary copy leaves no colliders or connectors
            // behind for the next physics query.
            DestroyImmediate( gPiece );
            return result;
        }
        /// <summary>
        /// Is used during FixedUpdate directly from the BuildBar and OccupiedPieces:
        /// The BuildBar checks whether the BuildMode can currently place the current piece it holds 
        /// The OccupiedPieces checks whether the Connector is within range of the camera to enable and disable the update loop for optimalization.
        /// Will not check: Snappability, use snapTrackToTrack to check for that
        /// </summary>
        /// <param name="piece"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="flipped"></param>
        /// <returns></returns>
        public bool canPlaceTrack( Piece piece, Vector3 position, float rotation, bool flipped )
        {
            GameObject gPiece = GameObject.Instantiate<GameObject>( piece.prefab );
            gPiece.transform.position = position;
            gPiece.transform.eulerAngles = gPiece.transform.eulerAngles.set( null, rotation, null );
            gPiece.transform.localScale = gPiece.transform.localScale.setFlip( flipped );

            var connectors = gPiece.GetComponentsInChildren<TrackConnector>();

            foreach(var item in connectors)
            {
                TrackConnector[] matches = item.matchingConnectors( PlayMode.classic );
                // A null entry marks the end of the filled matches, so the scan stops there.
                foreach(var match in matches)
                {
                    if(match == null)
                    {
                        break;
                    }
                    // Connectors that belong to this same piece are ignored, so a piece never
                    // blocks itself.
                    if(connectors.Contains( match ))
                    {
                        continue;
                    }
                    // A BlockTrackSnap on either side of a match makes the placement invalid.
                    if(match.GetComponent<BlockTrackSnap>() != null || item.GetComponent<BlockTrackSnap>() != null)
                    {
                        DestroyImmediate( gPiece );
                        return false;
                    }
                }
            }

            // Only pieces with a StraightTrack on their root are also tested for overlap with
            // blocking colliders.
            StraightTrack straight = gPiece.GetComponent<StraightTrack>();
            if(straight != null)
            {
                if(straight.isBlocked())
                {
                    DestroyImmediate( gPiece );
                    return false;
                }
            }

            DestroyImmediate( gPiece );
            return true;
        }
    } //class
} //namespace
