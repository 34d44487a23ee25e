/*
 * Routes clicks on placed pieces to the station editing panel; only stations have an interaction,
 * and clicking anything else closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor {
	public class InteractionManager : MonoBehaviour {
		
		[SerializeField] private StationEditUI stationEditUI;

		private void OnValidate() {
			if (stationEditUI == null) {
				// Fills the reference from the scene when unassigned.
				stationEditUI = FindObjectOfType<StationEditUI>();
			}
		}

		public bool hasInteraction(PieceType type) {
			switch (type) {
				case PieceType.station:
					return true;
				default:
					return false;
			}
		}

		public void interact(PieceInstance instance, Vector2 screenPosition) {
			if (instance.piece.type != PieceType.station) {
				stopInteraction();
				return;
			}
			stationEditUI.open(instance);
		}

		public void stopInteraction() {
			stationEditUI.close();
		}
	}
}
