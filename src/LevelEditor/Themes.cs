using UnityEngine;
using SimpleJSON;

namespace LevelEditor
{
    /// <summary>
    /// Makes the assigned piece bundles available as the editor's themes.
    /// </summary>
    public class Themes : MonoBehaviour
    {
        [SerializeField] PieceBundle[] bundles;

        /// <summary>
        /// Static so other scripts can read the themes without a reference; it stays null until
        /// some Themes instance's Awake has run.
        /// </summary>
        static PieceBundle[] _themes;

        public static PieceBundle[] themes { get { return _themes; } }


        void OnValidate()
        {
            if(bundles.Length == 0)
            {
                Debug.LogError( "No piece bundles assigned!", this );
            }
        }


        void Awake()
        {
            // The last instance to run Awake replaces any earlier assignment.
            _themes = bundles;
        }
    } //class
} //namespace
