/*
 * Spawns build or demolish particle effects as children of this object at a world position. A
 * coroutine waits until every particle system in the spawned instance has died, then destroys the
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
	
	public class EditorParticles : MonoBehaviour {

		public enum Type {
			build,
			demolish
		}

		[SerializeField] private GameObject buildParticlesPrefab;
		[SerializeField] private GameObject demolishParticlesPrefab;

		private void OnValidate() {
			if (buildParticlesPrefab == null) {
				Debug.LogError("No build particles assigned", this);
			}
			if (demolishParticlesPrefab == null) {
				Debug.LogError("No demolish particles assigned", this);
			}
		}

		public void makeParticles(Type type, Vector3 position) {
			GameObject instance;
			switch (type) {
				case Type.build:
					instance = GameObject.Instantiate(buildParticlesPrefab, transform, false);
					break;
				case Type.demolish:
					instance = GameObject.Instantiate(demolishParticlesPrefab, transform, false);
					break;
				default:
					return;
			}

			// Instantiated with worldPositionStays false, so the world position is assigned
			// afterwards.
			instance.transform.position = position;
			StartCoroutine(WaitForParticles(instance));
		}

		private IEnumerator WaitForParticles(GameObject go) {
			var systems = go.GetComponentsInChildren<ParticleSystem>();
			foreach (var system in systems) {
				// Systems are checked one after another, each polled once per its main duration,
				// so the wait ends only after all of them are dead.
				while (system.IsAlive()) {
					yield return new WaitForSeconds(system.main.duration);
				}
			}
			GameObject.Destroy(go);
		}
	}
}
