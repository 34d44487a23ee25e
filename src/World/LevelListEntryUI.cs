/*
 * Shows one level as a row in the browser list: setLevel fills the name, creation date, download
 * count and star image from the level data and a stored rating, and select and deselect recolour
 * the row. Deselected rows alternate their background by position in the parent, giving striped
 * rows.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace World {
public class LevelListEntryUI : MonoBehaviour {
    [SerializeField] private Text nameText = null;
    [SerializeField] private Text dateText = null;
    [SerializeField] private Text downloadsText = null;
    [SerializeField] private Image starsImage = null;
    [SerializeField] private Image background = null;
    [Space]
    [SerializeField] private Sprite starsSprite1 = null;
    [SerializeField] private Sprite starsSprite2 = null;
    [SerializeField] private Sprite starsSprite3 = null;
    [SerializeField] private Button _button = null;

    public Button button => _button;
    
    public Color backgroundColor;
    public Color backgroundColorAlternate;
    public Color selectedColor;
    public Color deselectedFontColor;
    public Color selectedFontColor;

    private DateTime _createdAt;
    public Server.APILevel level => _level;

    private Server.APILevel _level;

    public void setLevel(Server.APILevel level) {
        _level = level;
        // RoundtripKind keeps the time kind written in the string, so a value ending in Z stays
        // UTC; a string that does not parse throws after _level is already set.
        _createdAt = DateTime.Parse(level.created_at, null, DateTimeStyles.RoundtripKind);
        
        nameText.text = level.name;
        // No format provider is given, so the month abbreviation follows the current culture.
        dateText.text = _createdAt.ToString("d MMM yyyy");
        downloadsText.text = level.downloads.ToString();
        // Stars come from the locally stored rating for this level id, not from the server data; a
        // not-completed level hides the image instead of choosing a sprite.
        switch (Data.data().getOnlineRating(level.id)) {
            case Rating.oneStar:
                starsImage.sprite = starsSprite1;
                break;
            case Rating.twoStars:
                starsImage.sprite = starsSprite2;
                break;
            case Rating.threeStars:
                starsImage.sprite = starsSprite3;
                break;
            case Rating.notCompleted:
                starsImage.enabled = false;
                break;
        }
    }

    public void select() {
        nameText.color = selectedFontColor;
        background.color = selectedColor;
    }

    public void deselect() {
        nameText.color = deselectedFontColor;
        // Sibling index counts every child of the parent, so a non-entry child placed before this
        // row shifts the striping.
        background.color = transform.GetSiblingIndex() % 2 == 0 ? backgroundColor : backgroundColorAlternate;
    }
}
}
