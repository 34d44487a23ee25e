using UnityEngine;

/// <summary>
/// The train depot: each train of the trains controller shows as unlocked or locked.
/// </summary>
public class DepotController : MonoBehaviour {
	[SerializeField] private GameObject[] unlockedTrains;
	[SerializeField] private GameObject[] lockedTrains;

	public void updateTrains() {
		TrainInfo[] trains = Data.data().trainsController.trains;
		for (int i = 0; i < trains.Length && i < unlockedTrains.Length; i++) {
			bool unlocked = Data.data().isTrainUnlocked(trains[i].id);
			unlockedTrains[i].SetActive(unlocked);
			lockedTrains[i].SetActive(!unlocked);
		}
	}
}
