using System;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
/// <summary>
/// A level built in the editor: its placed pieces, each shown by an editor object (the piece's
/// look with its scripts off) under one container, its properties and its theme.
/// </summary>
public class CustomLevel {
	[Serializable]
	public class Properties {
		public string name = "";
		public int timeLimit = 120;
		public int passengerTarget = 20;
		public bool completedByAuthor;
		public bool changed;
	}

	public List<PieceInstance> placedPieces = new List<PieceInstance>();
	public Properties properties = new Properties();
	public PieceBundle theme;
	private GameObject container = new GameObject("Level pieces");

	public CustomLevel() {
		theme = Themes.themes[0];
	}

	public CustomLevel(List<PieceInstance> placedPieces, PieceBundle theme, Properties properties) {
		this.theme = theme;
		this.properties = properties;
		placedPieces.ForEach(placePiece);
	}

	public void placePiece(PieceInstance instance) {
		var piece = instance.piece;
		var pieceObject = UnityEngine.Object.Instantiate(piece.editorSubstitute != null ? piece.editorSubstitute : piece.prefab, container.transform);
		foreach (var behaviour in pieceObject.GetComponentsInChildren<MonoBehaviour>()) {
			behaviour.enabled = false;
		}
		pieceObject.transform.position = instance.position;
		pieceObject.transform.eulerAngles = pieceObject.transform.eulerAngles.set(y: instance.rotation);
		pieceObject.transform.localScale = pieceObject.transform.localScale.setFlip(instance.flipped);
		instance.gameObject = pieceObject;
		instance.level = this;
		// Shows the station's properties on its new object.
		instance.stationProperties = instance.stationProperties;
		placedPieces.Add(instance);
		properties.changed = true;
	}

	public void removePlacedPiece(PieceInstance instance) {
		placedPieces.Remove(instance);
		UnityEngine.Object.Destroy(instance.gameObject);
		properties.changed = true;
	}

	public void destroy() {
		UnityEngine.Object.Destroy(container);
	}

	/// <summary>
	/// The editor objects hide while the level plays on its play-mode copies.
	/// </summary>
	public void toPlayMode() {
		container.SetActive(false);
	}

	public void toEditorMode() {
		container.SetActive(true);
	}
}
}
