using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// Manages collider differences for the snapping to the straight track pieces 
    /// </summary>
    public class StraightTrack : MonoBehaviour
    {
        public BoxCollider trackCollider;

        static LayerMask collisionLayer;


        void OnValidate()
        {
            if(trackCollider == null)
            {
                Debug.LogError( "No collider assigned for this editor straight track piece ", this );
            }
        }


        void OnDrawGizmos()
        {
            Gizmos.matrix = trackCollider.transform.localToWorldMatrix;
            Gizmos.DrawCube( trackCollider.center, trackCollider.size );
        }


        /// <summary>
        /// Only colliders on the EditorBlocking layer count, and the piece's own collider is
        /// skipped.
        /// </summary>
        public bool isBlocked()
        {
            // NameToLayer returns -1 when the layer is missing, and shifting by -1 gives an
            // unusable mask.
            int mask = 1 << LayerMask.NameToLayer( "EditorBlocking" );
            // OverlapBox expects half extents, hence size / 2, with the collider's centre
            // converted to world space.
            Collider[] colliders = Physics.OverlapBox( trackCollider.transform.TransformPoint( trackCollider.center ), trackCollider.size / 2, trackCollider.transform.rotation, mask );
            for(int i = 0; i < colliders.Length; i++)
            {
                GameObject gObject = colliders[ i ].gameObject;

                if(gObject == trackCollider.gameObject)
                {
                    continue;
                }

                //Small hack here to get around rotation drifting in nested placement pieces.
                //Stupid floats rounding being the cause of the issue. 
                if(gObject.GetComponentInParent<StraightTrack>().transform.rotation.eulerAngles.y % 180f != transform.rotation.eulerAngles.y % 180f)
                {
                    continue;
                }

                return true;
            }
            return false;
        }
    } //class
} //namespace
