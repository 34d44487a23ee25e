/*
 * Shows a server failure as a dialog. showError clones the dialog it is called on into a canvas.
 * It fills the clone's text with localized messages chosen by request type or HTTP status code.
 * Enabling the clone fades in the darkening overlay. backButtonPressed fades the overlay out, runs
 * the pop animation and destroys the clone one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace World
{
	[RequireComponent(typeof(RectTransform))]
	public class ServerErrorDialog : MonoBehaviour 
	{
		[SerializeField]
		private Text text;

		[SerializeField]
		private Fade darken;

		[SerializeField]
		private Pop pop;

		private void OnEnable()
		{
			this.darken.fadeIn ();
		}

		public void backButtonPressed()
		{
			if (this.darken != null) {
				this.darken.fadeOut ();
			}

			this.pop.perform (0, true);
			// Destruction waits in a coroutine so the fade and pop can play first.
			base.StartCoroutine (this.closeRoutine ());
		}

		private IEnumerator closeRoutine()
		{
			yield return new WaitForSeconds (1);
			Destroy (this.gameObject);
		}

		/// <summary>
		/// Called on the source dialog; only the new clone gets text and parenting, so the source
		/// stays unchanged.
		/// </summary>
		public void showError(RectTransform canvas,Server.RequestType type, Server.GenericError? error)
		{
			ServerErrorDialog instantiatedDialog = Instantiate (this);
			instantiatedDialog.transform.SetParent (canvas.transform);
			// Zero offsets make the clone's edges sit exactly on its anchors within the canvas.
			instantiatedDialog.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
			instantiatedDialog.GetComponent<RectTransform> ().offsetMin = Vector2.zero;

			System.Text.StringBuilder sb = new System.Text.StringBuilder ();

			// With no error value, the request type alone picks the message; for example,
			// LevelSubmit gives the publish failure text plus a line asking to check Steam.
			if (!error.HasValue) {
				switch (type) {

				case Server.RequestType.GetLevels:
				case Server.RequestType.ThumbnailDownload:
					sb.Append ("online error get levels failed".localized());
					break;

				case Server.RequestType.LevelDownload:
				case Server.RequestType.LevelDownloadFile:
					sb.Append ("online error download failed".localized());
					break;

				case Server.RequestType.LevelSubmit:
					sb.Append ("online error publish failed".localized());
					sb.Append ("\n");
					sb.Append ("online error check steam".localized());
					break;

				default:
					sb.Append ("online error generic ".localized());
					sb.Append ("\n");
					sb.Append ("online error check steam".localized());
					break;
				}
			} else {

				Debug.Log(error.Value.ToString()); 

				// With an error value, the status code picks the message; any code other than 500,
				// 501 or 403 falls back to the generic text.
				switch (error.Value.statusCode) {
				case 500:
					sb.Append ("online error 500".localized());
					sb.Append ("\n");
					sb.Append ("online error try again".localized());
					break;
				case 501:
					sb.Append ("online error 501".localized());
					sb.Append ("\n");
					sb.Append ("online error try again".localized());
					break;
				case 403:
					sb.Append ("online error 403".localized());
					sb.Append ("\n");
					sb.Append ("online error check steam".localized());
					break;

				default:
					sb.Append ("online error generic ".localized());
					sb.Append ("\n");
					sb.Append ("online error check steam".localized());
					break;

				}
			}

			instantiatedDialog.text.text = sb.ToString ();

				
		}
	}
}
