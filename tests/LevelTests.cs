/*
 * Plays level 0-1 through EngineHost, which steps frames, clicks named objects, types keys and
 * returns the on-screen texts, and checks the results on scene objects and on the save data in
 * data. Each test starts by loading the level with loadAndRun. The rating test reloads it for each
 * case and clears justCompletedLevel by hand between cases. Timing, score and outcome are read
 * back from texts of the form "Label: value".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
    /// <summary>
    /// Looks the train up again on every read, so it reflects the scene at that moment; in the
    /// time-up test it reads null once the player's train has blown up.
    /// </summary>
    static Train train { get { return GameObject.Find("Train").GetComponentInChildren<Train>(); } }
    static readonly LevelId level = new LevelId("0-1");

    static void runUntil(System.Func<bool> done) {
        // Steps at most 6000 times and stops as soon as done returns true. A condition that never
        // holds ends the loop instead of hanging, and the assertions after it then fail.
        for (int i = 0; i < 100 * 60 && !done(); i++) EngineHost.step();
    }
    /// <summary>
    /// Matches the whole text, so runUntilTimeLeft(10) waits for exactly "TimeLeft: 10".
    /// </summary>
    static void runUntilTimeLeft(int seconds) { runUntil(() => EngineHost.texts().Contains("TimeLeft: " + seconds)); }
    /// <summary>
    /// Counts the Person components under the station object, that is, the people waiting there.
    /// </summary>
    static int waiting(string station) { return GameObject.Find(station).GetComponentsInChildren<Person>().Length; }

    [Fact]
    public void trainsBoardAtOneStationAndDeliverAtTheStationOfTheirColour() {
        loadAndRun("world 0-1");
        // Right after the first click, four riders are split 2, 2 and 0 over the wagons and nobody
        // is left at Station 1.
        EngineHost.click("Train");
        Assert.Equal(new[] { 2, 2, 0 }, train.wagons.Select(w => w.passengers));
        Assert.Equal(0, train.type); // red, as its seats show
        Assert.Equal("Variable red", train.wagons[1].seats[1].GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.True(train.wagons[1].seats[1].GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, waiting("Station 1"));
        // The second click and the distance loop bring the train within 3 units of Station 2; the
        // third click delivers there.
        EngineHost.click("Train");
        runUntil(() => Vector3.Distance(train.transform.position, GameObject.Find("Station 2").transform.position) < 3);
        EngineHost.click("Train");
        var texts = EngineHost.texts();
        // 4 of the 10 needed passengers delivered gives +4 coins.
        Assert.Contains("Passengers: 4/10", texts);
        Assert.Contains("CoinsGained: +4", texts);
        Assert.Equal(1, train.type); // boarded blue ones at once
        Assert.Equal(6, train.wagons.Sum(w => w.passengers)); // seats ran out, the rest wait
        Assert.Equal(2, waiting("Station 2"));
    }

    [Fact]
    public void reachingTheGoalWinsWithTheRatingOfTheTimeSurplusSavedOnlyWhenBetter() {
        // The cases run in order on shared saved progress. Leaving 10, 20 and 21 seconds each
        // beats the rating before it. Leaving 5 seconds shows one star but keeps the stored three
        // stars.
        foreach (var (left, rating) in new[] { (10, Rating.oneStar), (20, Rating.twoStars), (21, Rating.threeStars), (5, Rating.oneStar) }) {
            loadAndRun("world 0-1");
            runUntilTimeLeft(left);
            int coins = data.loadCoins();
            // Ten passengers are the goal here, so this wins the level and adds 10 coins.
            EngineHost.call("LevelController", "didTransportPassengers", "10");
            Assert.Contains("Rating: " + rating, EngineHost.texts());
            Assert.Equal(coins + 10, data.loadCoins());
            bool better = left != 5;
            Assert.Equal(better ? rating : Rating.threeStars, data.getRating(level));
            // When justCompletedLevel is null, the lifted comparison is false, so the check also
            // holds when no completion was recorded.
            Assert.Equal(better, data.justCompletedLevel?.previousRating < rating);
            // Cleared so the next case sees only its own completion.
            data.justCompletedLevel = null;
        }
    }

    [Fact]
    public void timeUpShowsGameOverAndBlowsUpTheTrainsOneByOne() {
        loadAndRun("world 0-1");
        runUntilTimeLeft(0);
        Assert.Contains("GameOverText: Time's up!", EngineHost.texts());
        // The player's train is gone within half a second while the rival's is still there; 0.4
        // seconds later the rival's is gone too.
        EngineHost.seconds(0.5f);
        Assert.Null(train);
        Assert.NotNull(GameObject.Find("Rival").GetComponentInChildren<Train>());
        EngineHost.seconds(0.4f);
        Assert.Null(GameObject.Find("Rival").GetComponentInChildren<Train>());
        // Running out of time kills no riders, unlike a crash.
        Assert.Equal(0, data.totalFatalities());
    }

    [Fact]
    public void aCrashEndsTheLevelAndCountsTheRidersAsFatalities() {
        loadAndRun("world 0-1");
        EngineHost.click("Train"); // boards until its six seats are full; the rival runs into it
        EngineHost.seconds(10);
        Assert.Contains("GameOverText: Crash!", EngineHost.texts());
        Assert.Equal(6, data.totalFatalities());
        Assert.True(Camera.main.transform.parent.position.x < 1);
        // The countdown stops at a crash: two seconds later the TimeLeft text is unchanged.
        string left = EngineHost.texts().First(t => t.StartsWith("TimeLeft"));
        EngineHost.seconds(2);
        Assert.Contains(left, EngineHost.texts());
    }

    [Fact]
    public void pauseFreezesCountdownStationsAndTrainsUnlessTheHudRefuses() {
        loadAndRun("world 0-1");
        EngineHost.click("Pause");
        Assert.Null(GameObject.Find("Continue")); // refused during the intro
        EngineHost.seconds(3);
        // Three seconds in, the same click is accepted and shows Continue.
        EngineHost.click("Pause");
        var texts = EngineHost.texts();
        Vector3 at = train.transform.position;
        int people = waiting("Station 2");
        EngineHost.seconds(5);
        // Five paused seconds change neither the countdown text, nor the train's position, nor the
        // crowd at Station 2.
        Assert.Equal(texts.First(t => t.StartsWith("TimeLeft")), EngineHost.texts().First(t => t.StartsWith("TimeLeft")));
        Assert.Equal(at, train.transform.position);
        Assert.Equal(people, waiting("Station 2"));
        EngineHost.click("Continue");
        EngineHost.seconds(3);
        Assert.NotEqual(at, train.transform.position);
        Assert.True(waiting("Station 2") > people);
        Assert.NotNull(GameObject.Find("Pause"));
    }

    [Fact]
    public void retryReturnAndTheWinButtonAndKeys() {
        loadAndRun("world 0-1");
        EngineHost.seconds(4);
        EngineHost.click("Pause");
        EngineHost.click("Retry");
        // Two frames let the reloaded level show its full 60 seconds.
        EngineHost.frames(2);
        Assert.Contains("TimeLeft: 60", EngineHost.texts());
        EngineHost.seconds(4);
        EngineHost.click("Pause");
        EngineHost.click("Return");
        EngineHost.seconds(0.5f);
        // Half a second after Return the camera's parent is above y = 1; a second later the active
        // scene is Level select.
        Assert.True(Camera.main.transform.parent.position.y > 1);
        EngineHost.seconds(1);
        Assert.Equal("Level select", EngineHost.activeScene);

        loadAndRun("world 0-1");
        EngineHost.click("Win");
        Assert.Contains("Rating: threeStars", EngineHost.texts());
        loadAndRun("world 0-2");
        // Typing w, i, n plus one step wins level 0-2 with three stars, as the Win button did for
        // 0-1.
        EngineHost.keys("w", "i", "n");
        EngineHost.step();
        Assert.Equal(Rating.threeStars, data.getRating(new LevelId("0-2")));
    }
}
