/*
 * Drives the level editor as a player would. Each test starts a fresh game with the grasslands
 * chest open, then picks pieces through LevelEditorUI and clicks ground points, which at converts
 * to screen coordinates, with one engine step per mouse move or button change. The asserts read
 * the level's placed pieces, scene objects and save data.
 */
using System.Linq;
using LevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest {
    /// <summary>
    /// Looked up once, after the editor scene loads, and level reads through it, so a test that
    /// reloads the scene must look it up again.
    /// </summary>
    EditorController editor;
    CustomLevel level { get { return editor.level; } }

    public EditorTests() {
        openGrasslandsChest();
        // Unlocking the winter bundle lifts the lock from the winter theme, which LevelSelectTests
        // expects to stay locked when only the chest has been opened.
        data.unlockPieceBundle(Resources.Load<PieceBundle>("Bundles/winter"));
        EngineHost.click("BuildButton");
        EngineHost.frames(2);
        editor = Object.FindObjectOfType<EditorController>();
    }

    internal static void pick(string piece) { EngineHost.call("LevelEditorUI", "selectPiece", "Pieces/" + piece); }
    /// <summary>
    /// xz holds x, z pairs, one click each; an odd count makes the last read run past the array and
    /// throw.
    /// </summary>
    internal static void place(string piece, params float[] xz) {
        pick(piece);
        for (int i = 0; i < xz.Length; i += 2) click(xz[i], xz[i + 1]);
    }
    static Piece piece(string name) { return Resources.Load<Piece>("Pieces/" + name); }
    /// <summary>
    /// Points lie on the ground plane at y 0; the step lets the editor see the hover before any
    /// button changes.
    /// </summary>
    static void at(float x, float z) {
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
        EngineHost.mouse(s.x, s.y);
        EngineHost.step();
    }
    /// <summary>
    /// Steps after each button change, so a press and its release fall in separate frames.
    /// </summary>
    static void press(int button = 0, bool down = true) { EngineHost.mouseButton(button, down); EngineHost.step(); }
    internal static void click(float x, float z, int button = 0) { at(x, z); press(button); press(button, false); }
    static T find<T>(string name) { return EngineHost.find(name).GetComponent<T>(); }
    static GameObject cursor { get { return find<EditorCursor>("Editor input").cursorObject; } }

    [Fact]
    public void placesOnTheGridRotatesFlipsAndRefusesDuplicates() {
        pick("tree");
        // Two right clicks come before the placing left click; the tree is still expected at
        // rotation 0, snapped from (2.3, 1.2) to (2, 0, 1).
        click(2.3f, 1.2f, 1);
        click(2.3f, 1.2f, 1);
        click(2.3f, 1.2f);
        var tree = level.placedPieces.Single();
        Assert.Equal(new Vector3(2, 0, 1), tree.gameObject.transform.position);
        Assert.Equal(0, tree.rotation);
        click(2.3f, 1.2f);
        Assert.Single(level.placedPieces);
        Assert.Equal(cursor, find<OutlineEffect>("Main Camera").target);

        pick("station");
        EngineHost.call("LevelEditorUI", "flipPiece");
        click(-3, 1, 1);
        click(-3, 1, 1);
        click(-3, 1);
        var station = level.placedPieces.Last();
        Assert.Equal(180, station.rotation);
        Assert.True(station.flipped && station.gameObject.transform.localScale.x < 0);

        // Three track clicks are expected to add only two pieces, for four in all, the last of
        // them at (5, 0, 4).
        place("track", 5.2f, 0.2f, 5.2f, 4.7f, 5.7f, 1.2f);
        Assert.Equal(new Vector3(5, 0, 4), level.placedPieces.Last().position);
        Assert.Equal(4, level.placedPieces.Count);
        Assert.Equal(cursor, find<OutlineEffect>("Main Camera").target);
    }

    [Fact]
    public void trainsSitOnPlainTrackCarsOnRoadsAndGoWithThem() {
        place("track", 0.2f, -5.8f, 0.2f, -1.8f, 0.2f, 2.2f, 0.2f, 6.2f);
        place("switch", 0.2f, 10.2f);
        place("road", 5.2f, -1.8f, 5.2f, 2.2f);
        var trains = Object.FindObjectOfType<TrainPlacement>();
        Assert.False(trains.canPlaceTrain(piece("train"), new Vector3(0, 0, -6), 0));
        Assert.False(trains.canPlaceTrain(piece("train"), new Vector3(0, 0, 10), 0));
        place("train", 0.2f, 2.2f);
        // Only the car click on the road is expected to place a car, so the level ends with a
        // single car, at (5, 0, 2).
        place("car", 0.2f, -1.8f, 5.2f, 2.2f);
        var train = level.placedPieces.Single(p => p.piece.type == PieceType.train);
        Assert.Equal(new Vector3(0, 0, -1), train.gameObject.transform.GetChild(0).GetChild(1).position);
        Assert.Equal(new Vector3(5, 0, 2), level.placedPieces.Single(p => p.piece.type == PieceType.car).gameObject.transform.position);

        // Of nine pieces (four tracks, a switch, two roads, the train and the car), removing the
        // track at z 6.2 leaves the train; the next two clicks must take the train and the car
        // with their pieces, leaving four.
        EngineHost.click("Delete");
        click(0.2f, 6.2f);
        Assert.Contains(train, level.placedPieces);
        click(0.2f, -1.8f);
        click(5.2f, 0.7f);
        Assert.Equal(4, level.placedPieces.Count);
        Assert.DoesNotContain(level.placedPieces, p => p.piece.type == PieceType.train || p.piece.type == PieceType.car);
    }

    [Fact]
    public void trackPlacementRefusesAnOverlappingTrackAndATrackMeetingABlockTrackSnap() {
        place("track", 0.2f, 0.2f);
        var tracks = Object.FindObjectOfType<TrackPlacement>();
        Assert.False(tracks.canPlaceTrack(piece("track"), level.placedPieces[0].position, 180, false));
        // With a BlockTrackSnap on the placed track's connector, a track at z −4 is expected to be
        // refused, while one at z 4 is still allowed.
        level.placedPieces[0].gameObject.GetComponentInChildren<TrackConnector>().gameObject.AddComponent<BlockTrackSnap>();
        Assert.False(tracks.canPlaceTrack(piece("track"), new Vector3(0, 0, -4), 0, false));
        Assert.True(tracks.canPlaceTrack(piece("track"), new Vector3(0, 0, 4), 0, false));
    }

    [Fact]
    public void deleteModeDeletesByClickAndDrag() {
        pick("tree");
        // Four trees stand in a row at x 0 to 3; in delete mode one click removes the first and a
        // drag across the other three removes the rest.
        for (int x = 0; x < 4; x++) click(x + 0.2f, 0.2f);
        EngineHost.click("Delete");
        Assert.Equal("Bulldozer(Clone)", cursor.name);
        click(0.2f, 0.2f);
        Assert.Equal(3, level.placedPieces.Count);
        at(1.2f, 0.2f);
        press();
        at(2.2f, 0.2f);
        at(3.2f, 0.2f);
        press(0, false);
        Assert.Empty(level.placedPieces);
    }

    [Fact]
    public void stationPanelSetsColoursAndClosesOnClickElsewhere() {
        pick("station");
        click(1.2f, 1.2f);
        // Escape before the second click means that click is expected to open the panel of the
        // placed station rather than add another.
        EngineHost.keys(KeyCode.Escape);
        EngineHost.step();
        click(1.2f, 1.2f);
        var panel = EngineHost.find("Station panel");
        // StationColour3 is expected to set type 2 and PassengerColour2 to set generateType1; the
        // chosen swatches go to alpha 1, while the others stay at 0.6.
        EngineHost.click("StationColour3");
        EngineHost.click("PassengerColour2");
        var station = level.placedPieces.Single();
        Assert.Equal(2, station.gameObject.GetComponent<Station>().type);
        Assert.True(station.stationProperties.generateType1);
        Assert.Equal(1, find<Image>("StationColour3").color.a);
        Assert.Equal(0.6f, find<Image>("StationColour1").color.a);
        Assert.Equal(1, find<Image>("PassengerColour2").color.a);
        click(6, 6);
        EngineHost.seconds(1);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void soundsParticlesMusicHotkeysTipsThemesAndNew() {
        var audio = find<AudioSource>("Editor audio");
        pick("tree");
        click(1.2f, 1.2f);
        Assert.Equal("build", audio.clip.name);
        Assert.Single(EngineHost.find("Editor particles").GetComponentsInChildren<ParticleSystem>());
        Assert.True(find<AudioSource>("Editor music").isPlaying);
        EngineHost.keys(KeyCode.Delete);
        EngineHost.step();
        click(1.2f, 1.2f);
        Assert.Equal("demolish", audio.clip.name);

        EngineHost.click("winterTheme");
        Assert.Equal("winter", level.theme.id);
        Assert.Equal("winter selected", find<Image>("winterTheme").sprite.name);
        Assert.Equal("classic deselected", find<Image>("classicTheme").sprite.name);
        pick("tree");
        click(1.2f, 1.2f);
        // N alone keeps the level; Ctrl+N starts a new one, emptying it and putting the time limit
        // field back to 120.
        EngineHost.keys(KeyCode.N);
        EngineHost.step();
        Assert.Single(level.placedPieces);
        find<InputField>("Time limit").onEndEdit.Invoke("90");
        Assert.Equal(90, level.properties.timeLimit);
        EngineHost.keys(KeyCode.LeftControl, KeyCode.N);
        EngineHost.step();
        Assert.Empty(level.placedPieces);

        Assert.Equal("120", find<InputField>("Time limit").text);
        Assert.Null(GameObject.Find("Tips"));
        EngineHost.keys(KeyCode.F1);
        EngineHost.step();
        EngineHost.click("TipsClose");
        EngineHost.seconds(1);
        Assert.True(data.getSaveFile().didVisitEditor);
    }

    [Fact]
    public void stationEditIsSavedByItself() {
        place("station", 1.2f, 1.2f);
        EngineHost.call("LevelEditorUI", "deselectPiece");
        click(1.2f, 1.2f);
        EngineHost.click("StationColour3");
        // restart keeps the Steam folder, so after the editor reloads, the station type is
        // expected to come back with no Save click.
        restart();
        loadAndRun("Level editor");
        editor = Object.FindObjectOfType<EditorController>();
        Assert.Equal(2, level.placedPieces.Single().stationProperties.type);
    }

    [Fact]
    public void fieldsThatAreNotNumbersKeepTheLevelsValues() {
        // 4O has a letter O, so neither it nor the empty string is a number, and the level keeps
        // 120 and 20.
        find<InputField>("Time limit").onEndEdit.Invoke("4O");
        find<InputField>("Passenger target").onEndEdit.Invoke("");
        Assert.Equal((120, 20), (level.properties.timeLimit, level.properties.passengerTarget));
    }

    [Fact]
    public void flipWorksAfterDeleteMode() {
        pick("switch");
        EngineHost.click("Delete");
        // The second Delete click leaves delete mode, and F must still flip the picked switch.
        EngineHost.click("Delete");
        EngineHost.keys(KeyCode.F);
        EngineHost.step();
        click(1.2f, 1.2f);
        Assert.True(level.placedPieces.Single().flipped);
    }

    [Fact]
    public void gridSnapAndFlips() {
        // Snapping drops y to 0 and turns (1.3, −0.2) into (1, −0.5); setFlip sets the sign of x,
        // negative when true, rather than toggling it, so two calls with true still give −2.
        Assert.Equal(new Vector3(1, 0, -0.5f), new Vector3(1.3f, 2, -0.2f).snapVectorToGrid());
        Assert.Equal(new Vector3(-2, 1, 1), new Vector3(2, 1, 1).setFlip(true).setFlip(true));
        Assert.Equal(new Vector3(2, 1, 1), new Vector3(-2, 1, 1).setFlip(false));
    }
}
