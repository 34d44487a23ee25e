// Host code: the "World" scene, the browser of online levels, built as the scene holds it.
using System;
using UnityEngine;
using UnityEngine.UI;
using World;

namespace Example {
    /// <summary>
    /// Registers the "World" scene, whose builder makes a full-screen canvas holding the online
    /// level browser and attaches its parts by name: sortable column headers with arrows, a
    /// scrolling level list with a loading spinner, play and back buttons, a details pane and an
    /// error dialog. The browser component is added by type name, so it is held only as a Component
    /// and every link to it goes through part names and method names. The error dialog and the list
    /// entry come from host prefabs, and the one dialog is given to both the browser and the
    /// details pane.
    /// </summary>
    public static class WorldScene {
        public static void register() { EngineHost.registerScene("World", build); }

        static RectTransform stretch(GameObject go) {
            var rt = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            // Anchors at 0 and 1 with a zero size delta make the rect exactly fill its parent.
            rt.sizeDelta = Vector2.zero;
            return rt;
        }

        static Spinner spinner(string name, Transform parent) { return Build.ui(name, parent).add<Spinner>(); }

        static void build() {
            Build.mainCamera();
            RectTransform canvas = stretch(Build.canvas().gameObject);
            GameObject browserObject = Build.ui("World", canvas);
            stretch(browserObject);
            // The browser's class is internal to the game's scripts, as scene files don't mind.
            Component browser = browserObject.AddComponent(Type.GetType("World.LevelBrowserUI, Assembly-CSharp"));
            var changeScene = browserObject.add<ChangeScene>();
            ServerErrorDialog dialog = errorDialog();

            Text total = Build.text("PassengersTotal", browserObject.transform);
            Image[] arrows = new Image[3];
            string[] columns = { "Name", "Date", "Downloads" };
            for (int i = 0; i < 3; i++) {
                // The method name is built from the column, e.g. "Date" gives
                // dateColumnHeaderButtonPressed; the arrows keep the same order, which the
                // attachments at the end rely on.
                Button header = Build.button(columns[i] + "Header", browserObject.transform, browser, columns[i].ToLower() + "ColumnHeaderButtonPressed");
                arrows[i] = Build.image(columns[i] + "Arrow", header.transform);
            }

            GameObject listPanel = Build.ui("ListPanel", browserObject.transform);
            var scroll = listPanel.add<ScrollRect>();
            listPanel.add<LayoutElement>();
            // The list panel's size is tied to the canvas, bounded by 400 and 800.
            listPanel.add<PreferredDimensionAsRatio>().with("containingRectTransform", canvas).with("min", 400f).with("max", 800f);
            listPanel.add<ListScroll>();
            var list = Build.ui("LevelList", listPanel.transform).add<VerticalLayoutGroup>();
            // The list's rect becomes the scroll content, so scrolling moves the list inside the
            // panel.
            scroll.content = list.GetComponent<RectTransform>();
            Spinner loading = spinner("LoadingSpinner", list.transform);

            Button play = Build.button("Play", browserObject.transform, browser, "playButtonPressed");
            Image playImage = Build.image("PlayImage", play.transform);
            Spinner playSpinner = spinner("PlaySpinner", play.transform);
            // The play spinner starts hidden, leaving only the play image showing.
            playSpinner.gameObject.SetActive(false);
            Button back = Build.button("Back", browserObject.transform, browser, "exitButtonPressed");
            // The back button has two targets: the browser's exitButtonPressed and, added here,
            // the change back to the level select.
            EngineHost.wire(back.onClick, changeScene, "goToLevelSelect", true);

            browser.with("canvasRoot", canvas).with("serverErrorDialog", dialog).with("detailsPane", details(browserObject.transform, canvas, dialog))
                .with("levelList", list).with("levelListScrollRect", scroll).with("entryPrefab", entry()).with("totalPassengersText", total)
                .with("playButton", play).with("playButtonImage", playImage).with("playButtonSpinner", playSpinner).with("loadingLevelsSpinner", loading)
                .with("nameColumnSortArrow", arrows[0]).with("dateColumnSortArrow", arrows[1]).with("downloadsColumnSortArrow", arrows[2]);
        }

        static DetailsUI details(Transform parent, RectTransform canvas, ServerErrorDialog dialog) {
            GameObject pane = Build.ui("Details", parent);
            var details = pane.add<DetailsUI>();
            foreach (string field in new[] { "name", "author", "downloads", "passengers", "timeLimit", "authorCompletion" }) {
                // Each field gives a text part and an object name, e.g. "timeLimit" gives
                // timeLimitText on an object named DetailTimeLimit.
                details.with(field + "Text", Build.text("Detail" + char.ToUpper(field[0]) + field.Substring(1), pane.transform));
            }
            details.authorCompletedTextColor = Color.green;
            details.authorNotCompletedTextColor = Color.red;
            details.authorCompletedSprite = Build.sprite("author completed");
            details.authorNotCompletedSprite = Build.sprite("author not completed");
            details.thumbnailPlaceholder = Build.sprite("thumbnail placeholder");
            return details.with("authorCompletionImage", Build.image("AuthorCompletionImage", pane.transform))
                .with("thumbnailImage", Build.image("Thumbnail", pane.transform)).with("thumbnailSpinner", spinner("ThumbnailSpinner", pane.transform))
                .with("canvasRoot", canvas).with("serverErrorDialog", dialog);
        }

        static LevelListEntryUI entry() {
            LevelListEntryUI entry = null;
            // The callback fills the local variable, so the returned entry is set only if the host
            // runs it before prefab returns; otherwise this returns null.
            EngineHost.prefab("Entry", go => {
                entry = go.add<LevelListEntryUI>().with("_button", go.add<Button>()).with("background", go.add<Image>())
                    .with("nameText", Build.text("EntryName", go.transform)).with("dateText", Build.text("EntryDate", go.transform))
                    .with("downloadsText", Build.text("EntryDownloads", go.transform)).with("starsImage", Build.image("EntryStars", go.transform))
                    .with("starsSprite1", Build.sprite("stars 1")).with("starsSprite2", Build.sprite("stars 2")).with("starsSprite3", Build.sprite("stars 3"));
                // Rows alternate between white and gray backgrounds; a selected row turns yellow
                // with blue text.
                entry.backgroundColor = Color.white;
                entry.backgroundColorAlternate = Color.gray;
                entry.selectedColor = Color.yellow;
                entry.deselectedFontColor = Color.black;
                entry.selectedFontColor = Color.blue;
            });
            return entry;
        }

        static ServerErrorDialog errorDialog() {
            ServerErrorDialog dialog = null;
            // Same pattern as the entry: the dialog is set inside the host's callback and returned
            // after it.
            EngineHost.prefab("ErrorDialog", go => {
                dialog = go.add<ServerErrorDialog>();
                GameObject panel = Build.ui("ErrorPanel", go.transform);
                Build.button("ErrorBack", panel.transform, dialog, "backButtonPressed");
                dialog.with("text", Build.text("ErrorText", panel.transform)).with("darken", go.add<Fade>()).with("pop", panel.add<Pop>());
            });
            return dialog;
        }
    }

    /// Host side of the level list's scroll bar: `call ListPanel scroll 0` drags it to the bottom.
    public class ListScroll : MonoBehaviour {
        /// <summary>
        /// Normalized position 0 is the bottom of the list and 1 the top.
        /// </summary>
        public void scroll(float y) { GetComponent<ScrollRect>().verticalNormalizedPosition = y; }
    }
}
