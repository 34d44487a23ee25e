using UnityEngine;

namespace LevelEditor {
public class PieceInstance {
	public Piece piece;
	public Vector3 position;
	public float rotation;
	public bool flipped;
	public GameObject gameObject;
	public WagonProperties wagonProperties = new WagonProperties();
	StationProperties _stationProperties = new StationProperties();

	public PieceInstance(Piece piece) {
		this.piece = piece;
	}

	public StationProperties stationProperties {
		get { return _stationProperties; }
		set {
			throw new System.NotImplementedException();
		}
	}
}
}
