using UnityEngine;

/// <summary>
/// The hats a world awards for each rating, with the sound each one makes.
/// </summary>
public class HatTheme : ScriptableObject {
	[SerializeField] private Sprite oneStarHat;
	[SerializeField] private Sprite twoStarsHat;
	[SerializeField] private Sprite threeStarsHat;
	[SerializeField] private AudioClip oneStarSound;
	[SerializeField] private AudioClip twoStarsSound;
	[SerializeField] private AudioClip threeStarsSound;

	/// <summary>
	/// Null for a level that is not completed.
	/// </summary>
	public Sprite hatForRating(Rating rating) {
		switch (rating) {
			case Rating.oneStar: return oneStarHat;
			case Rating.twoStars: return twoStarsHat;
			case Rating.threeStars: return threeStarsHat;
			default: return null;
		}
	}

	public AudioClip soundForRating(Rating rating) {
		switch (rating) {
			case Rating.oneStar: return oneStarSound;
			case Rating.twoStars: return twoStarsSound;
			case Rating.threeStars: return threeStarsSound;
			default: return null;
		}
	}
}
