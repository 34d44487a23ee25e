using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A confirmation popup: its accept button invokes onAccept and closes it, cancel only closes it.
/// </summary>
public class PopupMessage : MonoBehaviour {
	public UnityEvent onAccept = new UnityEvent();
	[SerializeField] private Button acceptButton;
	[SerializeField] private Text acceptLabel;
	[SerializeField] private int countdownSeconds = 3;
	private string acceptText;

	private void Awake() {
		acceptText = acceptLabel.text;
	}

	/// The accept button counts down on its label before it can be pressed.
	public IEnumerator countdownAccept() {
		acceptButton.interactable = false;
		for (int i = countdownSeconds; i > 0; i--) {
			acceptLabel.text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		acceptLabel.text = acceptText;
		acceptButton.interactable = true;
	}

	public void accept() {
		onAccept.Invoke();
		cancel();
	}

	public void cancel() {
		gameObject.SetActive(false);
	}
}
