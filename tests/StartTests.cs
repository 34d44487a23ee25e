/*
 * Checks the game's entry point Example.Game.start. On the first start the Intro scene plays and
 * then gives way to level select, and later starts skip the intro. A video error is logged and the
 * game still reaches the Intro scene. Progress saved in one session is reported on the next start
 * as Steam achievements, read from achievements.txt in the steam folder, and as stats read through
 * the client.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void firstStartShowsIntroThenLevelSelectAndLaterStartsSkipIt() {
        Example.Game.start();
        EngineHost.frames(10);
        Assert.Equal("Intro", EngineHost.activeScene);
        // Four seconds into the intro the game has moved on to level select. After the restart
        // below, the Intro scene no longer appears.
        EngineHost.seconds(4);
        Assert.Equal("Level select", EngineHost.activeScene);

        restart();
        Example.Game.start();
        EngineHost.frames(10);
        Assert.Equal("Level select", EngineHost.activeScene);
    }

    [Fact]
    public void aVideoErrorStartsTheGameToo() {
        Example.Game.start();
        EngineHost.step();
        // The VideoPlayer is looked up after a single step, once the intro has created it, and the
        // host then raises an error on it.
        EngineHost.videoError(Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>(), "no codec");
        EngineHost.step();
        Assert.Equal("Intro", EngineHost.activeScene);
        Assert.Contains("[Log] Error playing video: no codec", EngineHost.logs);
    }

    [Fact]
    public void achievementsAndStatsReachSteam() {
        loadAndRun("Level select");
        // The two-star world rating unlocks the rating 1 and 2 achievements but not rating 3.
        data.setRatingForWorld(WorldId.grasslandsWorld, Rating.twoStars);
        data.setRating(new LevelId(new WorldId(4), 1), Rating.oneStar);
        data.levelCompleted(new LevelId(new WorldId(4), 1));
        data.addFatalities(3);
        // The fatalities add up across calls: 3 + 2 gives the passengers_killed stat of 5 checked
        // below.
        data.addFatalities(2);
        restart();
        Example.Game.start();
        EngineHost.frames(10);
        string[] unlocked = File.ReadAllLines(Path.Combine(steamFolder, "achievements.txt"));
        Assert.Contains("world_4_rating_1", unlocked);
        Assert.Contains("world_4_rating_2", unlocked);
        Assert.DoesNotContain("world_4_rating_3", unlocked);
        Assert.Contains("level_4-1", unlocked);
        Assert.Contains("world_unlocked_0", unlocked);
        Assert.Equal(1, data.steam.client.Stats.GetInt("levels_completed"));
        Assert.Equal(5, data.steam.client.Stats.GetInt("passengers_killed"));
    }
}
