/*
 * Shows an online level's name, author, download count, passenger goal, time limit and whether its
 * author completed it, along with its thumbnail. setLevel fills in the texts at once. If the level
 * has a thumbnail URL, a coroutine downloads the image through the server and turns the texture
 * into a sprite; otherwise a placeholder sprite is shown. A new setLevel stops the previous
 * download first, so an earlier level's image cannot replace the newer one. The spinner covers the
 * image while it loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace World {
	public class DetailsUI : MonoBehaviour {
		[Header("Scene Hierarchy References")]
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text authorText;
		[SerializeField]
		private Text downloadsText;
		[SerializeField]
		private Text passengersText;
		[SerializeField]
		private Text timeLimitText;
		[SerializeField]
		private Text authorCompletionText;
		[SerializeField]
		private Image authorCompletionImage;
		[SerializeField]
		private Image thumbnailImage;
		[SerializeField]
		private Spinner thumbnailSpinner;
		[SerializeField]
		private RectTransform canvasRoot;
		[SerializeField]
		private ServerErrorDialog serverErrorDialog;

		[Header("Settings")]
		public Sprite thumbnailPlaceholder;
		public Color authorCompletedTextColor;
		public Color authorNotCompletedTextColor;
		public Sprite authorNotCompletedSprite;
		public Sprite authorCompletedSprite;

		private Server.APILevel _level;
		/// <summary>
		/// Holds the running download so that the next setLevel can stop it.
		/// </summary>
		private IEnumerator downloadCoroutine;

		/// <summary>
		/// Editor-only check that logs an error when a listed text, image or spinner reference, or
		/// either completion sprite, is not assigned.
		/// </summary>
		private void OnValidate() {
			if (nameText == null ||
				authorText == null ||
				downloadsText == null ||
				passengersText == null ||
				timeLimitText == null ||
				authorCompletionText == null ||
				authorCompletionImage == null ||
				thumbnailImage == null ||
				thumbnailSpinner == null) {

				Debug.LogError("Missing field assignment", this);
			}
			if (authorNotCompletedSprite == null || authorCompletedSprite == null) {
				Debug.LogError("Missing sprite assignment", this);
			}
		}

		public void setLevel(Server.APILevel level) {
			if (downloadCoroutine != null) {
				StopCoroutine(downloadCoroutine);
			}
			_level = level;
			nameText.text = level.name;
			// The localized strings are format patterns, with the username and the download count
			// placed into their first slot.
			authorText.text = string.Format("online author name".localized(), level.user.username);
			downloadsText.text = string.Format("online downloads".localized(), level.downloads.ToString());
			passengersText.text = level.passenger_goal.ToString();
			// A time limit of 90 is shown as "90S".
			timeLimitText.text = level.time_limit.ToString() + "S";
			if (level.completed_by_author) {
				authorCompletionText.text = "level editor author completed".localized();
				authorCompletionText.color = authorCompletedTextColor;
				authorCompletionImage.sprite = authorCompletedSprite;
				authorCompletionImage.gameObject.SetActive(true);
			}
			else {
				authorCompletionText.text = "level editor not author completed".localized();
				authorCompletionText.color = authorNotCompletedTextColor;
				authorCompletionImage.sprite = authorNotCompletedSprite;
				authorCompletionImage.gameObject.SetActive(true);
			}
			// The old thumbnail is hidden and the spinner shown. If the level has no thumbnail
			// URL, nothing is downloaded and the placeholder is shown instead.
			thumbnailImage.gameObject.SetActive(false);
			thumbnailSpinner.show();
			if (!string.IsNullOrEmpty(level.thumbnail_url)) {
				downloadCoroutine = downloadThumbnailRoutine(level);
				StartCoroutine(downloadCoroutine);
			}
			else {
				thumbnailImage.sprite = thumbnailPlaceholder;
				thumbnailImage.gameObject.SetActive(true);
				thumbnailSpinner.hide();
			}
		}

		private IEnumerator downloadThumbnailRoutine(Server.APILevel level) {
			var request = new Server.ThumbnailDownloadFileRequest(level.thumbnail_url);
			yield return Server.server().sendRequest<Server.ThumbnailDownloadFileRequest.Response>(request);
			// On failure the error dialog opens under canvasRoot and the spinner hides. The image
			// stays hidden, because setLevel deactivated it, so neither a thumbnail nor the
			// placeholder is shown.
			if (request.failed) {
				serverErrorDialog.showError(canvasRoot, Server.RequestType.ThumbnailDownload, request.error);
				thumbnailSpinner.hide();
				yield break;
			}
			// The rectangle covers the whole texture; a 256x128 thumbnail gives a rect at (0, 0)
			// with size 256x128.
			var size = new Vector2(request.thumbnail.width, request.thumbnail.height);
			// Uses the whole texture with its pivot at the centre; the pivot is relative to the
			// sprite's rectangle, so (0.5, 0.5) whatever the texture's size.
			thumbnailImage.sprite = Sprite.Create(request.thumbnail, new Rect(Vector2.zero, size), new Vector2(0.5f, 0.5f));
			thumbnailImage.gameObject.SetActive(true);
			thumbnailSpinner.hide();
		}
	}
}
