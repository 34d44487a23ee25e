/*
 * Colours a world's trophy mesh by the world's rating: empty for not completed, bronze for one
 * star, silver for two and gold for three.
 */
using UnityEngine;

public class WorldTrophy : MonoBehaviour {
	[SerializeField]
	private WorldId world;
	[SerializeField]
	private Material gold;
	[SerializeField]
	private Material silver;
	[SerializeField]
	private Material bronze;
	[SerializeField]
	private Material empty;

	/// <summary>
	/// The rating is recalculated on every enable, so the trophy reflects progress made since it
	/// was last shown.
	/// </summary>
	private void OnEnable () {
		var rating = Data.data().worldController.calculateRatingForWorld(world, false);
		var meshRenderer = GetComponent<MeshRenderer>();
		switch (rating) {
			case Rating.notCompleted: meshRenderer.sharedMaterial = empty; break;
			case Rating.oneStar: meshRenderer.sharedMaterial = bronze; break;
			case Rating.twoStars: meshRenderer.sharedMaterial = silver; break;
			case Rating.threeStars: meshRenderer.sharedMaterial = gold; break;
		}
	}
}
