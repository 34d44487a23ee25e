/*
 * Checks the level file round trip through the editor. build places a full level with the
 * EditorTests helpers, and shape turns a level into compact JSON through IO.getSerializableLevel,
 * so whole levels compare as strings. The tests cover save and load, damaged and older files,
 * opening on the newest file, and play mode returning to the editor.
 */
using System;
using System.IO;
using System.Linq;
using LevelEditor;
using UnityEngine;
using Xunit;
using static EditorTests;
using Object = UnityEngine.Object;

public class LevelFileTests : GameTest {
    /// <summary>
    /// Looked up on each read, so it follows the controller after scenes reload.
    /// </summary>
    static CustomLevel level { get { return Object.FindObjectOfType<EditorController>().level; } }
    static string shape(CustomLevel l) { return JsonUtility.ToJson(IO.getSerializableLevel(l)); }
    static void ui(string method, string argument = null) { EngineHost.call("LevelEditorUI", method, argument); }
    /// <summary>
    /// A minimal version 1.1 file with one tree piece; stations and wagons go in as raw JSON list
    /// items.
    /// </summary>
    static string file(string stations, string wagons = "", string theme = "classic") {
        return "{\"version\":\"1.1\",\"pieceInfos\":[{\"pieceName\":\"tree\"}],\"stationInfos\":[" + stations + "],\"wagonInfos\":[" + wagons
            + "],\"properties\":{},\"theme\":\"" + theme + "\"}";
    }

    public LevelFileTests() {
        openGrasslandsChest();
        data.unlockPieceBundle(Resources.Load<PieceBundle>("Bundles/winter"));
        EngineHost.click("BuildButton");
        EngineHost.frames(2);
    }

    /// Four tracks with a train, a station beside it (green, sending blue), a road with a car; named, timed, winter.
    static void build() {
        place("track", 0.2f, -5.8f, 0.2f, -1.8f, 0.2f, 2.2f, 0.2f, 6.2f);
        place("road", 5.2f, -1.8f, 5.2f, 2.2f);
        place("train", 0.2f, 2.2f);
        place("car", 5.2f, 2.2f);
        place("station", -2.8f, 2.2f);
        ui("deselectPiece");
        click(-2.8f, 2.2f);
        EngineHost.click("StationColour3");
        EngineHost.click("PassengerColour2");
        // The click on open ground closes the station panel before the level fields are set.
        click(6, 6);
        ui("setLevelName", "Mine");
        ui("setTimeLimit", "60");
        ui("setPassengerTarget", "3");
        EngineHost.click("winterTheme");
    }

    [Fact]
    public void savedFileLoadsBackAsItWasAndBadFilesLoadEmpty() {
        build();
        EngineHost.click("Save");
        string saved = shape(level);
        Assert.Contains("\"version\": \"1.1\"", File.ReadAllText(IO.getPathForFilename("Mine")));
        EngineHost.click("New");
        ui("loadLevel", "Mine");
        Assert.Equal(saved, shape(level));
        Assert.Equal(2, level.placedPieces.Last().gameObject.GetComponent<Station>().type);

        // broken; a station or a wagon past the pieces; an unknown theme; the layout before 1.1
        foreach (var (json, pieces, theme) in new[] { ("{ broken", 0, "classic"), (file("{\"pieceInfoIndex\":1}"), 0, "classic"),
                (file("", "{\"pieceInfoIndex\":0,\"wagonConnectionInfos\":[{\"toPieceIndex\":2}]}"), 0, "classic"), (file("", "", "lava"), 1, "classic"),
                ("{\"pieces\":[{\"pieceName\":\"tree\"},{\"pieceName\":\"station\",\"stationProperties\":{\"type\":3}}],\"properties\":{},\"theme\":\"winter\"}", 2, "winter") }) {
            File.WriteAllText(IO.getPathForFilename("Other"), json);
            // Errors are cleared for each case, so the error check sees only this load.
            EngineHost.errors.Clear();
            ui("loadLevel", "Other");
            Assert.Equal((pieces, theme), (level.placedPieces.Count, level.theme.id));
            // The load error is expected exactly when nothing loads: the unknown theme falls back
            // to classic with no error, and the older pieces layout loads two pieces on winter.
            Assert.Equal(pieces == 0, EngineHost.errors.Contains("Something went wrong when loading the level..."));
        }
        Assert.Equal(3, level.placedPieces[1].stationProperties.type);
    }

    [Fact]
    public void editorOpensOnTheNewestFileAndWritesBackChanges() {
        ui("setLevelName", "Older");
        place("tree", 1.2f, 1.2f);
        // Backdating Older by an hour makes Newer the newest file by write time, and the editor is
        // expected to open Newer after restart.
        File.SetLastWriteTime(IO.getPathForFilename("Older"), DateTime.Now.AddHours(-1));
        EngineHost.click("New");
        ui("setLevelName", "Newer");
        place("tree", 1.2f, 1.2f, 2.2f, 1.2f);
        restart();
        loadAndRun("Level editor");
        Assert.Equal(("Newer", 2), (level.properties.name, level.placedPieces.Count));
        ui("setTimeLimit", "45");
        // Setting the time limit is expected to write the file at once, with no Save click.
        Assert.Contains("\"timeLimit\": 45", File.ReadAllText(IO.getPathForFilename("Newer")));
    }

    [Fact]
    public void playRunsTheLevelWinsForItsAuthorRetriesAndReturnsToEditing() {
        build();
        string built = shape(level);
        EngineHost.click("Play");
        var texts = EngineHost.texts();
        Assert.Contains("LevelName: Mine", texts);
        Assert.Contains("Passengers: 0/3", texts);
        Assert.Equal("winter music", GameObject.Find("Music").GetComponent<AudioSource>().clip.name);
        var train = Object.FindObjectsOfType<Train>().Single(t => !(t is Car));
        float z = train.transform.position.z;
        EngineHost.frames(20);
        Assert.True(train.transform.position.z > z);
        // Clicking the train and waiting 3.1 s is expected to board one passenger.
        EngineHost.click(train.name);
        EngineHost.seconds(3.1f);
        Assert.Equal(1, train.wagons.Sum(w => w.passengers));

        EngineHost.click("Win");
        // The file has a space after each colon, while shape gives compact JSON, which is why
        // completedByAuthor is spelled two ways here and below.
        Assert.Contains("\"completedByAuthor\": true", File.ReadAllText(IO.getPathForFilename("Mine")));
        EngineHost.click("Retry");
        Assert.Contains("TimeLeft: 60", EngineHost.texts());
        Assert.Null(GameObject.Find("Win panel"));
        EngineHost.click("Win");
        EngineHost.click("Return");
        Assert.Null(Object.FindObjectOfType<LevelController>());
        Assert.True(level.placedPieces[0].gameObject.activeInHierarchy);
        // Apart from the author's win being recorded, the level is expected back exactly as built.
        Assert.Equal(built, shape(level).Replace("\"completedByAuthor\":true", "\"completedByAuthor\":false"));
    }
}
