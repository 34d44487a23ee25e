using UnityEngine;
using LevelEditor;
using System.Collections.Generic;
using System.Linq;

namespace LevelEditor
{
    /// <summary>
    /// Add to an editor game manager to for SerializationManager to automatically initialize cars and trains instances for testing play.
    /// </summary>
    public class TrainModelConnector : MonoBehaviour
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


        void Awake()
        {
            tracksManager.onTracksUpdated += connectTrainModels;
        }


        /// <summary>
        /// For every train or car whose points are not set yet, it attaches the vehicle to the
        /// track and copies the result back onto the editor placement object.
        /// </summary>
        void connectTrainModels( System.Collections.Generic.List<EditorTracksManager.PieceTuple> tuples )
        {
            var trains = tuples.Where( x => x.editorInstance.piece.type == PieceType.train );
            foreach(var item in trains)
            {
                GameObject gCopy = item.correspondingObject;
                Train insTrain = gCopy.gameObject.GetComponentInChildren<Train>();
                // A vehicle whose from and to points are already set was connected on an earlier
                // update and is skipped.
                if(insTrain.toPoint != null && insTrain.fromPoint != null)
                {
                    continue;
                }

                tracksManager.connectTrain( item, insTrain );

                // Wagons are repositioned after the train is connected so they follow its new
                // place on the track.
                foreach(var wagon in insTrain.wagons)
                {
                    wagon.updatePosition();
                }

                //After connecting to track snap, reset transform for better nested play
                item.editorInstance.gameObject.transform.position = insTrain.transform.position;
                item.editorInstance.gameObject.transform.rotation = insTrain.transform.rotation;

                //Wagons (because testing->playing) should be hooked onto the placement prefabs instead of having static position relative on the train model
                foreach(var wagon in gCopy.GetComponentsInChildren<Wagon>())
                {
                    Stack<int> path = new Stack<int>();
                    // Records the sibling indices from the wagon up to the copy's root, so the
                    // same child can be found in the editor instance; this assumes both
                    // hierarchies have the same shape.
                    for(GameObject level = wagon.gameObject; level != gCopy; level = level.transform.parent.gameObject)
                    {
                        path.Push( level.transform.GetSiblingIndex() );
                    }

                    Transform iter = item.editorInstance.gameObject.transform;
                    while(path.Any())
                    {
                        // Popping the stack walks the path from the root down, in the same order
                        // as it was recorded.
                        iter = iter.GetChild( path.Pop() );
                    }
                    iter.transform.position = wagon.transform.position;
                    iter.transform.rotation = wagon.transform.rotation;
                }
            } //foreach

            var cars = tuples.Where( x => x.editorInstance.piece.type == PieceType.car );
            foreach(var item in cars)
            {
                GameObject gCopy = item.correspondingObject;
                Car car = gCopy.gameObject.GetComponentInChildren<Car>();
                if(car.toPoint != null && car.fromPoint != null)
                {
                    continue;
                }

                tracksManager.connectCar( item, car );
                car.updatePosition();
                //After connecting to track snap, reset transform for better nested play
                item.editorInstance.gameObject.transform.position = car.transform.position;
                item.editorInstance.gameObject.transform.rotation = car.transform.rotation;
            } //foreach
        }

    } //class
} //namespace
