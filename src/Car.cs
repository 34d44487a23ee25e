using UnityEngine;

/// <summary>
/// A car on a road: it runs as a train does, but does not answer taps.
/// </summary>
public class Car : Train {
}
