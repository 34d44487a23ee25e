using UnityEngine;

namespace LevelEditor {
public class PieceInstance {
	public Piece piece;
	public Vector3 position;
	public float rotation;
	public bool flipped;
	public GameObject gameObject;
	public CustomLevel level;
	public WagonProperties wagonProperties = new WagonProperties();
	StationProperties _stationProperties = new StationProperties();

	public PieceInstance(Piece piece) {
		this.piece = piece;
	}

	/// <summary>
	/// Setting the properties also shows them on the station of the piece's editor object and
	/// marks its level changed.
	/// </summary>
	public StationProperties stationProperties {
		get { return _stationProperties; }
		set {
			_stationProperties = value;
			if (level != null) {
				level.properties.changed = true;
			}
			Station station = gameObject != null ? gameObject.GetComponent<Station>() : null;
			if (station != null) {
				station.type = value.type;
				station.generateType0 = value.generateType0;
				station.generateType1 = value.generateType1;
				station.generateType2 = value.generateType2;
				station.generateType3 = value.generateType3;
			}
		}
	}
}
}
