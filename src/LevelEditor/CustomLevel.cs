using System;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
public class CustomLevel {
	[Serializable]
	public class Properties {
		public string name;
		public int timeLimit;
		public int passengerTarget;
		public bool completedByAuthor;
		public bool changed;
	}

	public List<PieceInstance> placedPieces = new List<PieceInstance>();
	public Properties properties = new Properties();
	public PieceBundle theme;

	public CustomLevel() {
		throw new System.NotImplementedException();
	}

	public CustomLevel(List<PieceInstance> placedPieces, PieceBundle theme, Properties properties) {
		throw new System.NotImplementedException();
	}

	public void placePiece(PieceInstance instance) {
		throw new System.NotImplementedException();
	}

	public void removePlacedPiece(PieceInstance instance) {
		throw new System.NotImplementedException();
	}

	public void destroy() {
		throw new System.NotImplementedException();
	}

	public void toPlayMode() {
		throw new System.NotImplementedException();
	}

	public void toEditorMode() {
		throw new System.NotImplementedException();
	}
}
}
