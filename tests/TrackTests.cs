/*
 * Runs level scenes and hand-built track pieces to check how tracks and trains behave. It covers
 * the level HUD, the music and the merged rail meshes at start, and trains and cars following the
 * connected track through a switch's set branch. It also covers taps that stop only the player's
 * train unless input is blocked, and crashes at a rail end and between trains. Last come the
 * nextPoint, connector-matching and Wagon.move arithmetic. The train and rival properties search
 * the scene on every read, so they return null once the train component is destroyed.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class TrackTests : GameTest {
    static Train train { get { return GameObject.Find("Train").GetComponentInChildren<Train>(); } }
    static Train rival { get { return GameObject.Find("Rival").GetComponentInChildren<Train>(); } }

    [Fact]
    public void levelStartsWithHudIntroSoundConnectedTracksAndMergedMeshes() {
        loadAndRun("world 0-2");
        var texts = EngineHost.texts();
        Assert.Contains("LevelName: Switching Tracks", texts);
        Assert.Contains("TimeLeft: 75", texts);
        Assert.Contains("Passengers: 0/15", texts);
        Assert.Contains("TotalCoins: 0", texts);
        Assert.Contains("IntroText: Switching Tracks\n15 passengers in 75 s", texts);
        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop && music.clip.name == "Music/tutorial");
        Assert.True(GameObject.Find("Ambience").GetComponent<AudioSource>().isPlaying);
        var points = Object.FindObjectsOfType<TrackPoint>();
        Assert.Equal(2, points.Count(p => p.next == null || p.previous == null)); // the road's ends only
        // The rail meshes are merged into a single Combined Rail renderer, and no enabled Rails
        // renderer is left.
        Assert.Single(Object.FindObjectsOfType<MeshRenderer>(), r => r.name == "Combined Rail");
        Assert.DoesNotContain(Object.FindObjectsOfType<MeshRenderer>(), r => r.name == "Rails" && r.enabled);
        // The intro text is removed once 3 seconds have passed.
        EngineHost.seconds(3);
        Assert.DoesNotContain(EngineHost.texts(), t => t.StartsWith("IntroText"));
    }

    [Fact]
    public void trainsAndCarsRunAlongTheTrackThroughTheSetBranch() {
        loadAndRun("world 0-1");
        var car = Object.FindObjectOfType<Car>();
        Vector3 carStart = car.transform.position;
        var pieces = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 30 * 60; i++) {
            // Each step records the piece the train is heading to and checks that the gap to the
            // second wagon stays between 2.5 and 3.01.
            EngineHost.step();
            pieces.Add(train.toPoint.trackPiece().name);
            Assert.InRange(Vector3.Distance(train.transform.position, train.wagons[1].transform.position), 2.5f, 3.01f);
        }
        Assert.Contains("Branch B", pieces);
        Assert.DoesNotContain("Branch A", pieces);
        Assert.Equal(8, pieces.Count); // the whole loop: seven pieces and the switch's set branch
        Assert.NotEqual(carStart, car.transform.position);
        Assert.NotNull(rival);
    }

    [Fact]
    public void tapsStopAndStartTheTrainOnlyAndWaitWhileBlocked() {
        loadAndRun("world 0-1");
        EngineHost.click("Train");
        Assert.True(train.stopped);
        Assert.NotNull(GameObject.Find("Brake light"));
        EngineHost.frames(10);
        // While the train is stopped, each wagon's mesh tilts so that its up vector leans along x
        // by more than 0.05.
        Assert.All(train.wagons, w => Assert.True(w.meshes.transform.up.x > 0.05f));
        Vector3 at = train.transform.position;
        EngineHost.seconds(1);
        Assert.Equal(at, train.transform.position);
        EngineHost.click("Train");
        Assert.False(train.stopped);
        Assert.Null(GameObject.Find("Brake light"));
        // Taps on the rival train and on the car do not stop them; only the player's train reacts
        // to taps.
        EngineHost.click("Rival");
        EngineHost.click("Car");
        Assert.False(rival.stopped || Object.FindObjectOfType<Car>().stopped);
        var input = Camera.main.GetComponent<InputHandler>();
        // The token returned here must be passed back to stopBlockingInteractions. While blocking
        // is active, a tap on the train is ignored.
        object token = input.startBlockingInteractions();
        EngineHost.click("Train");
        Assert.False(train.stopped);
        input.stopBlockingInteractions(token);
        EngineHost.click("Train");
        Assert.True(train.stopped);
    }

    [Fact]
    public void trainsCrashAtTheEndOfTheRailAndIntoEachOther() {
        loadAndRun("world 0-1");
        // Removing Track 2 leaves the train running off the end of the rail. It logs the message,
        // its component is destroyed, and the crash game-over text is shown.
        Object.DestroyImmediate(GameObject.Find("Track 2"));
        EngineHost.seconds(3);
        Assert.Contains("[Log] END OF RAIL OHNOES!!", EngineHost.logs);
        Assert.Null(train);
        Assert.Contains("GameOverText: Crash!", EngineHost.texts());

        loadAndRun("world 0-1");
        Transform site = null;
        // The listener stores the transform that onCrash passes. The rival is given 2 passengers
        // so the people counted after the crash include them.
        rival.onCrash.AddListener(t => site = t);
        rival.passengers = 2;
        rival.updateType(1);
        EngineHost.click("Train");
        Vector3 rest = Camera.main.transform.localPosition;
        // This loop waits up to 600 steps for the crash. One further step lets the camera shake
        // begin before its position is compared.
        for (int i = 0; i < 600 && site == null; i++) EngineHost.step();
        EngineHost.step();
        Assert.NotEqual(rest, Camera.main.transform.localPosition); // the camera shakes
        EngineHost.seconds(3);
        Assert.NotNull(site);
        Assert.Null(GameObject.Find("Rival").GetComponentInChildren<Train>());
        Assert.Equal(2 + 2, GameObject.Find("Rival").GetComponentsInChildren<Person>().Length); // its riders and one throwout a wagon
        Assert.Equal(5, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Skin"));
        Assert.True(Camera.main.transform.parent.position.x < 1); // from 10 to the wreck at 0
    }

    [Fact]
    public void nextPointConnectorsAndWagonMoves() {
        loadAndRun("Level select");
        // The piece has three points, at z 0, 5 and 10. Copy b starts at a's end, z 10, while c
        // starts at z 10.5, so only b lines up with a.
        var a = Object.Instantiate(LevelScene.piece("A", Vector3.zero, new Vector3(0, 0, 5), new Vector3(0, 0, 10)));
        var b = Object.Instantiate(a, new Vector3(0, 0, 10), Quaternion.identity);
        var c = Object.Instantiate(a, new Vector3(0, 0, 10.5f), Quaternion.identity);
        var pa = a.GetComponentsInChildren<TrackPoint>();
        var pb = b.GetComponentsInChildren<TrackPoint>();
        // nextPoint(from) returns the neighbour on the far side of from. The end point pa[0] has
        // none beyond pa[1], while the middle point pa[1] returns its other neighbour.
        Assert.Null(pa[0].nextPoint(pa[1]));
        Assert.Equal(pa[2], pa[1].nextPoint(pa[0]));
        Assert.Equal(pa[0], pa[1].nextPoint(pa[2]));
        var end = a.GetComponent<TrackPiece>().endConnector;
        // The first entry of the array is b's start connector, and every later entry is null.
        var matches = end.matchingConnectors(PlayMode.classic);
        Assert.Equal(b.GetComponent<TrackPiece>().startConnector, matches[0]);
        Assert.All(matches.Skip(1), m => Assert.Null(m));
        // With a StraightTrackConnector on the end, no match is found until the other piece also
        // has a StraightTrack.
        end.gameObject.AddComponent<LevelEditor.StraightTrackConnector>();
        Assert.Null(end.matchingConnectors(PlayMode.classic)[0]);
        b.AddComponent<LevelEditor.StraightTrack>();
        Assert.NotNull(end.matchingConnectors(PlayMode.classic)[0]);
        end.connectTo(matches[0]);
        Assert.Equal(pb[0], pa[2].nextPoint(pa[1]));
        Assert.Equal(pa[2], pb[0].nextPoint(pb[1]));
        Assert.Null(c.GetComponentInChildren<TrackPoint>().previous);

        var wagon = new GameObject("W").AddComponent<Wagon>();
        wagon.fromPoint = pa[0];
        wagon.toPoint = pa[1];
        // Trace with progress starting at 0: 5 to pa[1], 5 more to pa[2] and pb[0], both at z 10,
        // then 2 into pb[0]→pb[1], which gives progress 2. Moving -9 goes 2 back to pb[0], 5 back
        // to pa[1], then 2 into pa[0]→pa[1], which gives 5 - 2 = 3.
        wagon.move(12);
        Assert.Equal((pb[1], pb[0]), (wagon.toPoint, wagon.fromPoint));
        Assert.Equal(2, wagon.progress, 3);
        wagon.move(-9);
        Assert.Equal((pa[1], pa[0]), (wagon.toPoint, wagon.fromPoint));
        Assert.Equal(3, wagon.progress, 3);
    }
}
