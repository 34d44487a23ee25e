using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace World {
internal class LevelBrowserUI : MonoBehaviour {
    public enum SortColumn { name, date, downloads, stars }
    private enum SortDirection { ascending, descending }

    [SerializeField] private RectTransform canvasRoot = null;
    [SerializeField] private ServerErrorDialog serverErrorDialog = null;
    [SerializeField] private DetailsUI detailsPane = null;
    [SerializeField] private LayoutGroup levelList = null;
    [SerializeField] private ScrollRect levelListScrollRect = null;
    [SerializeField] private LevelListEntryUI entryPrefab = null;
    [SerializeField] private Text totalPassengersText = null;
    [SerializeField] private Button playButton = null;
    [SerializeField] private Image playButtonImage = null;
    [SerializeField] private Spinner playButtonSpinner = null;
    [SerializeField] private Spinner loadingLevelsSpinner = null;
    [SerializeField] private Image nameColumnSortArrow = null;
    [SerializeField] private Image dateColumnSortArrow = null;
    [SerializeField] private Image downloadsColumnSortArrow = null;
    public static string preselectedLevelId;

    private LevelListEntryUI selectedEntry;
    private Image currentSortArrow;
    private IEnumerator levelsCoroutine;
    private IEnumerator levelDownloadCoroutine;

    private Server.APIPagination pagination;
    private string searchQuery = string.Empty;
    private SortColumn sortColumn = SortColumn.downloads;
    private SortDirection sortDirection = SortDirection.descending;

    private static SortDirection oppositeDirection(SortDirection original) {
        return original == SortDirection.ascending ? SortDirection.descending : SortDirection.ascending;
    }

    private void Start() {
        levelListScrollRect.onValueChanged.AddListener(onLevelListScroll);
        detailsPane.gameObject.SetActive(false);
        dateColumnSortArrow.gameObject.SetActive(false);
        nameColumnSortArrow.gameObject.SetActive(false);
        downloadsColumnSortArrow.gameObject.SetActive(false);

        // If a level was selected already, prepare to show that level first.
        if (!String.IsNullOrEmpty(preselectedLevelId)) {
            sortColumn = SortColumn.date;
            sortDirection = SortDirection.descending;
        }

        currentSortArrow = getColumnSortArrow(sortColumn);
        currentSortArrow.gameObject.SetActive(true);

        refresh();
        setTotalPassengersText();
    }
    
    private void setTotalPassengersText() {
        totalPassengersText.text = String.Format("online passenger transported total".localized(), Data.data().loadOnlinePassengersTransported().ToString());
    }

    /// <summary>
    /// Scroll handler, also called directly after each page loads. It loads the next page only when
    /// no play download is running, the view is within the bottom 10% (normalized y 0 is the
    /// bottom) and the server gave a next link.
    /// </summary>
    private void onLevelListScroll(Vector2 position) {
        if (levelDownloadCoroutine != null) {
            // already loading a level to play
            return;
        }

        if (position.y > 0.1f) {
            // return if we aren't scrolled to the bottom of the scrollbar
            return;
        }

        // An empty next uri means either the last page was reached or nothing has loaded yet since
        // clear().
        if (String.IsNullOrEmpty(pagination.links.next.uri)) {
            // make sure we have a "next" uri we can use to request the next group of levels
            return;
        }

        populate();
    }

    public void refresh() {
        clear();
        populate();
    }

    /// <summary>
    /// Only one page request runs at a time: a new call stops the running one first. The stopped
    /// routine never reaches its own cleanup, so this one takes over levelsCoroutine and the
    /// spinner.
    /// </summary>
    private void populate() {
        if (levelsCoroutine != null) {
            StopCoroutine(levelsCoroutine);
        }
        levelsCoroutine = getLevelsRoutine();
        StartCoroutine(levelsCoroutine);
        loadingLevelsSpinner.show();
        // Keeps the loading spinner below all entries already in the list.
        loadingLevelsSpinner.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Appends one page of entries. With a next link from the previous page it follows that link,
    /// otherwise it builds a fresh first-page query from the search text and sort state.
    /// </summary>
    private IEnumerator getLevelsRoutine() {
        // Either get the first set of levels from the main API route, or add to the collection from the `next` pages
        Server.GetLevelsRequest request;
        if (!String.IsNullOrEmpty(pagination.links.next.uri)) {
            // get more levels from next uri
            request = new Server.GetLevelsPaginatedRequest(pagination.links.next.uri);
        } else {
            Server.GetLevelsRequest.Sort sort;
            switch (sortColumn) {
                case SortColumn.name:
                    sort = Server.GetLevelsRequest.Sort.name;
                    break;
                case SortColumn.date:
                    sort = Server.GetLevelsRequest.Sort.newest;
                    break;
                case SortColumn.downloads:
                    sort = Server.GetLevelsRequest.Sort.popular;
                    break;
                default:
                    // The stars column has no server sort, so reaching here with it throws;
                    // nothing passes it to columnHeaderPressed (starsColumnHeaderButtonPressed does nothing).
                    throw new NotImplementedException("Can't sort on this column just yet");
            }

            Server.GetLevelsRequest.Direction direction;
            switch (sortDirection) {
                case SortDirection.ascending:
                    direction = Server.GetLevelsRequest.Direction.ascending;
                    break;
                case SortDirection.descending:
                    direction = Server.GetLevelsRequest.Direction.descending;
                    break;
                default:
                    throw new InvalidOperationException("I don't know how to work c# proper. It sucks, I suck /shrug");
            }

            // Get the first set of levels from the main API route
            request = new Server.GetLevelsRequest(searchQuery, sort, direction, Server.GetLevelsRequest.Filter.none);
        }
        yield return Server.server().sendRequest(request);
        // Done before the scroll check below may start the next page's routine, which takes over both.
        levelsCoroutine = null;
        loadingLevelsSpinner.hide();
        if (request.failed) {
            serverErrorDialog.showError(canvasRoot, Server.RequestType.GetLevels, request.error);
        } else {
            // Stored before the entries are built so the trailing scroll check sees the new next
            // link.
            pagination = request.pagination;

            // We want to add the level entries as the *last* sibling, so they don't overlap the text that says "passenger transported"
            // Change the hierarchy to do that
            loadingLevelsSpinner.transform.SetParent(transform);
        
            foreach (Server.APILevel levelData in request.levels) {
                LevelListEntryUI entry = Instantiate(entryPrefab, levelList.transform, false);
                entry.setLevel(levelData);
                entry.deselect();

                entry.button.onClick.AddListener(() => levelEntryPressed(entry));
                
                // If we have a pre-selected level, select it
                if (!string.IsNullOrEmpty(preselectedLevelId)) {
                    if (entry.level.id == preselectedLevelId) {
                        // The preselected level only gets selected if it appears in a loaded page;
                        // Start sorts by date so a recently played level is likely on the first
                        // page.
                        levelEntryPressed(entry);
                    }
                }
                
                // If nothing is selected (usually on first load), select the first entry
                if (selectedEntry == null) {
                    levelEntryPressed(entry);
                }
            }

            // If the scroll position is at the bottom, call this again to possibly load more levels
            onLevelListScroll(levelListScrollRect.normalizedPosition);
        }

        // Change the hierarchy back to have the "transported" text on top
        loadingLevelsSpinner.transform.SetParent(levelList.transform);
    }

    private void levelEntryPressed(LevelListEntryUI entry) {
        if (levelDownloadCoroutine != null) {
            // dont allow changing the level if one is downloading, doesn't really make sense to download multiple anyway
            return;
        }

        if (selectedEntry != null) {
            selectedEntry.deselect();
        }

        entry.select();
        selectedEntry = entry;

        detailsPane.gameObject.SetActive(true);
        detailsPane.setLevel(entry.level);
    }

    /// <summary>
    /// Does nothing while no entry is selected, as between clear() and the first loaded entry, which
    /// is always auto-selected, or when the list is empty.
    /// </summary>
    public void playButtonPressed() {
        if (levelDownloadCoroutine != null || selectedEntry == null) {
            // already trying to download a level, or nothing to play
            return;
        }

        // Remembered so returning to the browser reselects this level.
        preselectedLevelId = selectedEntry.level.id;
        playLevel(selectedEntry.level);
    }

    private void playLevel(Server.APILevel level) {
        levelDownloadCoroutine = downloadLevelRoutine(level);
        StartCoroutine(levelDownloadCoroutine);
    }

    /// <summary>
    /// Two steps: ask the server for a download uri, then fetch the file from it. Either failure
    /// shows an error and unlocks the play button and the other controls.
    /// </summary>
    private IEnumerator downloadLevelRoutine(Server.APILevel level) {
        // make play button return a spinner
        makePlayButtonSpinner();
        
        // request the download uri for the level
        Server.LevelDownloadRequest request = new Server.LevelDownloadRequest(level.id);
        yield return Server.server().sendRequest(request);
        if (request.failed) {
            serverErrorDialog.showError(canvasRoot, Server.RequestType.LevelDownload, request.error);
            levelDownloadCoroutine = null;
            restorePlayButton();
            yield break;
        }

        // request the actual level file from the download uri
        Server.LevelDownloadFileRequest fileRequest = new Server.LevelDownloadFileRequest(request.fileUrl);
        yield return Server.server().sendRequest(fileRequest);
        if (fileRequest.failed) {
            serverErrorDialog.showError(canvasRoot, Server.RequestType.LevelDownloadFile, fileRequest.error);
            levelDownloadCoroutine = null;
            restorePlayButton();
            yield break;
        }
        
        // we have the level file, pass it to the editor and go there
        LevelEditor.EditorController.playOnlineLevelMode = true;
        LevelEditor.EditorController.onlineLevelJson = fileRequest.levelJson;
        LevelEditor.EditorController.onlineLevelId = level.id;
        Data.data().steam.setAchievementOnlineLevelDownloaded();
        // levelDownloadCoroutine is left set, keeping input locked until the scene changes.
        GetComponent<ChangeScene>().goToEditor(true);
    }
  
    private void makePlayButtonSpinner() {
        playButton.interactable = false;
        playButtonImage.gameObject.SetActive(false);
        playButtonSpinner.show();
    }
  
    private void restorePlayButton() {
        playButton.interactable = true;
        playButtonImage.gameObject.SetActive(true);
        playButtonSpinner.hide();
    }

    /// <summary>
    /// Removes all entries but keeps the spinner, and resets paging so the next populate starts
    /// again at the first page.
    /// </summary>
    public void clear() {
        foreach (Transform child in levelList.transform) {
            if (child.GetComponent<LevelListEntryUI>() == null) {
                // Skip the spinner, which is a direct descendant of this object, DON'T DESTROY
                continue;
            }
            Destroy(child.gameObject);
        }

        // deselect on new search
        selectedEntry = null;
        detailsPane.gameObject.SetActive(false);
        
        // clear out old pages
        pagination = new Server.APIPagination();
    }

    public void searchFieldEdited(string query) {
        if (levelDownloadCoroutine != null) {
            return;
        }
        
        searchQuery = query;
        refresh();
    }

    public void nameColumnHeaderButtonPressed() {
        columnHeaderPressed(SortColumn.name);
    }

    public void dateColumnHeaderButtonPressed() {
        columnHeaderPressed(SortColumn.date);
    }

    public void downloadsColumnHeaderButtonPressed() {
        columnHeaderPressed(SortColumn.downloads);
    }

    public void starsColumnHeaderButtonPressed() {
    }

    /// <summary>
    /// Same column flips direction; a new column gets its default direction: names A to Z, date and
    /// downloads highest first.
    /// </summary>
    private void columnHeaderPressed(SortColumn pressedColumn) {
        if (levelDownloadCoroutine != null) {
            // Don't allow changing the sort while a level is downloading
            return;
        }
        
        if (pressedColumn == sortColumn) {
            // Pressed on an already sorted column, just reverse it
            sortDirection = oppositeDirection(sortDirection);
            rotateSortArrow(currentSortArrow, sortDirection);
            refresh();
            return;
        }

        nameColumnSortArrow.gameObject.SetActive(false);
        dateColumnSortArrow.gameObject.SetActive(false);
        downloadsColumnSortArrow.gameObject.SetActive(false);

        sortColumn = pressedColumn;
        currentSortArrow = getColumnSortArrow(pressedColumn);
        switch (pressedColumn) {
            case SortColumn.name:
                sortDirection = SortDirection.ascending;
                break;
            case SortColumn.date:
                sortDirection = SortDirection.descending;
                break;
            case SortColumn.downloads:
                sortDirection = SortDirection.descending;
                break;
            case SortColumn.stars:
                break;
        }

        currentSortArrow.gameObject.SetActive(true);
        rotateSortArrow(currentSortArrow, sortDirection);
        refresh();
    }

    private Image getColumnSortArrow(SortColumn column) {
        switch (column) {
            case SortColumn.name:
                return nameColumnSortArrow;
            case SortColumn.date:
                return dateColumnSortArrow;
            case SortColumn.downloads:
                return downloadsColumnSortArrow;
            case SortColumn.stars:
            default:
                throw new ArgumentOutOfRangeException(nameof(column), column, null);
        }
    }
    
    /// <summary>
    /// The arrow art points down for descending; ascending turns it 180 degrees.
    /// </summary>
    private static void rotateSortArrow(Image sortArrow, SortDirection direction) {
        sortArrow.rectTransform.rotation =
            direction == SortDirection.ascending ? Quaternion.Euler(0, 0, 180) : Quaternion.Euler(0, 0, 0);
    }

    public void exitButtonPressed() {
        // remove the preselected level
        preselectedLevelId = null;
    }
}
}
