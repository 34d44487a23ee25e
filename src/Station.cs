/*
 * Update adds time toward the next passenger, then serves each stopped train that has any wagon
 * within reach. waiting and waitingTypes are parallel lists kept in step, index for index.
 * Passengers stand 0.6 units apart, placed by their index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Passengers wait here, one more of a colour it sends out at each interval. A train standing
/// still within reach first leaves the passengers of the station's colour, then boards waiting
/// passengers of one colour up to its free seats.
/// </summary>
public class Station : MonoBehaviour {
	public int type;
	public bool generateType0;
	public bool generateType1;
	public bool generateType2;
	public bool generateType3;
	public int initialPassengers;
	public bool paused;
	public UnityEvent<int> onPassengersTransported = new UnityEvent<int>();
	[SerializeField] private GameObject personPrefab;
	[SerializeField] private float interval = 3f;
	[SerializeField] private float reach = 4f;
	private readonly List<Person> waiting = new List<Person>();
	private readonly List<int> waitingTypes = new List<int>();
	private float timer;

	public void Start() {
		for (int i = 0; i < initialPassengers; i++) {
			addPassenger();
		}
	}

	private void Update() {
		if (paused) {
			return;
		}
		timer += Time.deltaTime;
		if (timer >= interval) {
			// Subtracting instead of resetting keeps the remainder. With an interval of 3, a 3.2 s
			// tally leaves 0.2 s toward the next passenger.
			timer -= interval;
			addPassenger();
		}
		foreach (Train train in FindObjectsOfType<Train>()) {
			if (train.stopped && train.wagons.Exists(w => Vector3.Distance(w.transform.position, transform.position) < reach)) {
				serve(train.wagons);
			}
		}
	}

	private void addPassenger() {
		var types = new List<int>();
		bool[] generates = { generateType0, generateType1, generateType2, generateType3 };
		for (int i = 0; i < generates.Length; i++) {
			if (generates[i]) {
				types.Add(i);
			}
		}
		if (types.Count == 0) {
			return;
		}
		int passengerType = types[Random.Range(0, types.Count)];
		Person person = Instantiate(personPrefab, transform).GetComponent<Person>();
		person.transform.localPosition = new Vector3(waiting.Count * 0.6f, 0, 0);
		person.setType(passengerType);
		waiting.Add(person);
		waitingTypes.Add(passengerType);
	}

	private void serve(List<Wagon> wagons) {
		int aboard = 0;
		foreach (Wagon wagon in wagons) {
			aboard += wagon.passengers;
		}
		// Unloading happens only when the lead wagon's type equals the station's. aboard is then
		// reset, so boarding may pick any colour.
		if (aboard > 0 && wagons[0].type == type) {
			foreach (Wagon wagon in wagons) {
				wagon.passengers = 0;
				wagon.updateType(null);
				wagon.updateCapacityMeter();
			}
			onPassengersTransported.Invoke(aboard);
			aboard = 0;
		}
		if (waiting.Count == 0) {
			return;
		}
		// A train still carrying passengers boards only its own colour. An empty one takes the
		// colour of the longest-waiting passenger.
		int colour = aboard > 0 ? wagons[0].type.Value : waitingTypes[0];
		bool boarded = false;
		foreach (Wagon wagon in wagons) {
			// IndexOf runs again after each removal and takes the earliest passenger of that
			// colour. This repeats until the wagon is full or none of that colour remain, and then
			// the next wagon fills.
			for (int i = waitingTypes.IndexOf(colour); i >= 0 && wagon.passengers < wagon.capacity; i = waitingTypes.IndexOf(colour)) {
				Destroy(waiting[i].gameObject);
				waiting.RemoveAt(i);
				waitingTypes.RemoveAt(i);
				wagon.passengers++;
				boarded = true;
			}
			wagon.updateCapacityMeter();
		}
		if (boarded) {
			wagons[0].setTrainType(colour);
			// Closes the gaps that boarded passengers left in the queue.
			for (int i = 0; i < waiting.Count; i++) {
				waiting[i].transform.localPosition = new Vector3(i * 0.6f, 0, 0);
			}
		}
	}
}
