/*
 * Fills a completion screen's title and subtitle with localized text built from a star rating and
 * a trophy id.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class WorldCompleteScreen : MonoBehaviour
{
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text subtitle;

    public void show(Rating rating, string trophyId)
    {
        // One, two and three stars map to the bronze, silver and gold format keys.
        string metalKey = (rating == Rating.oneStar) ? "bronzify" : (rating == Rating.twoStars) ? "silverify" : (rating == Rating.threeStars) ? "goldify" : null;

        string trophyName = ("trophy " + trophyId).localized ();
		// The metal format wraps the trophy name, and the title format then wraps that result.
		string result = string.Format (metalKey.localized (), trophyName);
        this.title.text = string.Format("trophy achieved".localized(), result);
        // The rating's number picks the key; for example, twoStars gives "completed region 2".
        this.subtitle.text = ("completed region " + (int) rating).localized();
    }
}
