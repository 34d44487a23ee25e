using UnityEngine;
using UnityEngine.Events;

public class Station : MonoBehaviour {
	public int type;
	public bool generateType0;
	public bool generateType1;
	public bool generateType2;
	public bool generateType3;
	public int initialPassengers;
	public bool paused;
	public UnityEvent<int> onPassengersTransported = new UnityEvent<int>();

	public void Start() {
		throw new System.NotImplementedException();
	}
}
