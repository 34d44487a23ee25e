using UnityEngine;

/// <summary>
/// Every train of the game, as the Data prefab lists them.
/// </summary>
public class TrainsController : MonoBehaviour {
	public TrainInfo[] trains = new TrainInfo[0];
}
