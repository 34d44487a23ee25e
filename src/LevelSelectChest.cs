/*
 * A level select chest that unlocks a campaign world when interacted with. setState sets which
 * visuals and the collider are active for the locked, available and opened states. interact acts
 * only when the chest is available. It runs a coroutine that invokes onBeginUnlock, points the
 * main camera at the chest and blocks input, then shakes with sound for 2 seconds and bursts
 * particles. It then switches to the opened look, and after 1.5 seconds invokes onUnlock with the
 * parent CampaignWorld and ends the input block.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// A concrete subclass lets Unity serialize and show in the inspector a UnityEvent that carries a
/// CampaignWorld.
/// </summary>
[System.Serializable]
public sealed class CampaignWorldEvent : UnityEvent<CampaignWorld> { }

public sealed class LevelSelectChest : MonoBehaviour, Interactable {
	public enum State { locked, available, opened }

	[SerializeField] private Pulse pulseEffect;
	[SerializeField] private GreyifyAnimation greyify;
	[SerializeField] private BoxCollider boxCollider;
	[SerializeField] private GameObject openGlow;
	[SerializeField] private GameObject openChest;
	[SerializeField] private GameObject closedChest;
	[SerializeField] private LevelSelectChestShake chestShake;
	[SerializeField] private ParticleSystem particles;
	[SerializeField] private AudioSource audioSource;

	private State state;

	public UnityEvent onBeginUnlock = new UnityEvent();
	public CampaignWorldEvent onUnlock = new CampaignWorldEvent();

	public void setState (State state) {
		this.state = state;
		// Every state change stops the shake and hides the glow; only the available state enables
		// the pulse and the collider.
		chestShake.enabled = false;
		greyify.setGrey(state == State.locked ? 1 : 0);
		pulseEffect.gameObject.SetActive (state == State.available);
		boxCollider.enabled = state == State.available;
		openChest.SetActive (state == State.opened);
		closedChest.SetActive (state != State.opened);
		openGlow.SetActive (false);
	}

	private void OnValidate() {
		if (pulseEffect == null) {
			pulseEffect = GetComponentInChildren<Pulse> ();
		}

		if (greyify == null) {
			greyify = GetComponentInChildren<GreyifyAnimation> ();
		}

		if (boxCollider == null) {
			boxCollider = GetComponent<BoxCollider> ();
		}

		if (audioSource == null) {
			audioSource = GetComponent<AudioSource> ();
		}
	}

	public void interact (Vector3 point) {
		if (state == State.available) {
			StartCoroutine(animateOpening(onBeginUnlock, onUnlock));
		}
	}

	public IEnumerator animateOpening(UnityEvent invokeEventBefore, CampaignWorldEvent invokeEventAfter) {
		invokeEventBefore?.Invoke ();
		Camera.main.GetComponent<CameraHandler> ().startFollowing (gameObject, float.MaxValue, false);
		// The token returned here must be handed back to stopBlockingInteractions once the
		// animation ends.
		var token = Camera.main.GetComponent<InputHandler> ().startBlockingInteractions ();

		audioSource.Play ();
		chestShake.enabled = true;
		yield return new WaitForSeconds (2f);

		particles.Emit (Random.Range (30, 40));
		// setState also disables chestShake, so the shaking ends before the glow appears.
		setState (State.opened);
		openGlow.SetActive (true);
		yield return new WaitForSeconds (1.5f);

		invokeEventAfter?.Invoke (GetComponentInParent<CampaignWorld> ());
		Camera.main.GetComponent<InputHandler> ().stopBlockingInteractions (token);
	}
}
