/*
 * Checks the game's save data. Values set through data survive restart() until resetEverything. An
 * older binary save without online ratings still loads. LevelId parses scene names and short ids.
 * DataSync merges local progress with a cloud store, here an in-memory dictionary behind
 * CloudInterface, so the test can seed keys and read what the sync wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest {
    /// <summary>
    /// grasslandsWorld is numbered 4 in ids, so this is level 4-2.
    /// </summary>
    static readonly LevelId level = new LevelId(WorldId.grasslandsWorld, 2);

    [Fact]
    public void whatDataSetsIsThereAfterARestartUntilReset() {
        loadAndRun("Level select");
        data.setRating(level, Rating.threeStars);
        data.setWorldUnlocked(WorldId.winterWorld);
        data.setRatingForWorld(WorldId.winterWorld, Rating.oneStar);
        data.setTrainUnlocked("diesel");
        data.changeCoins(12);
        data.addFatalities(4);
        data.setOnlineRating("abc", Rating.twoStars);
        data.setLanguage(SystemLanguage.German);
        // The sound setting is checked after the restart as well, so it persists alongside the
        // save data.
        Preferences.soundsEnabled = Preferences.SoundSetting.off;

        restart();
        loadAndRun("Level select");
        Assert.Equal(Rating.threeStars, data.getRating(level));
        Assert.True(data.worldIsUnlocked(WorldId.winterWorld));
        Assert.Equal(Rating.oneStar, data.ratingForWorld(WorldId.winterWorld));
        Assert.True(data.isTrainUnlocked("diesel"));
        Assert.Equal(12, data.loadCoins());
        Assert.Equal(4, data.totalFatalities());
        Assert.Equal(Rating.twoStars, data.getOnlineRating("abc"));
        Assert.Equal(SystemLanguage.German, data.currentLanguage());
        Assert.Equal(Preferences.SoundSetting.off, Preferences.soundsEnabled);

        // After the reset and a restart, ratings, unlocks, coins and language are back to their
        // defaults.
        data.resetEverything();
        restart();
        loadAndRun("Level select");
        Assert.Equal(Rating.notCompleted, data.getRating(level));
        Assert.False(data.worldIsUnlocked(WorldId.winterWorld));
        Assert.Equal(0, data.loadCoins());
        Assert.Equal(SystemLanguage.English, data.currentLanguage());
    }

    [Fact]
    public void anOlderSaveFileGetsItsOnlineRatings() {
        // A null onlineRatings mimics a save that lacks the field. Loading still has to yield 7
        // coins and answer notCompleted for any online id.
        var old = new SaveFile { onlineRatings = null, coins = 7 };
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, old);
        Directory.CreateDirectory(Path.Combine(steamFolder, "remote"));
        // The file goes to conduct2.sav under the remote subfolder, where loading picks it up.
        File.WriteAllBytes(Path.Combine(steamFolder, "remote", "conduct2.sav"), stream.ToArray());
        loadAndRun("Level select");
        Assert.Equal(7, data.loadCoins());
        Assert.Equal(Rating.notCompleted, data.getOnlineRating("x"));
    }

    [Fact]
    public void levelIdsParse() {
        Assert.Equal(level, new LevelId("world 4-2"));
        Assert.Equal(level, LevelId.fromString("4-2"));
        Assert.Equal("world 4-2", level.sceneName());
        // "world 4" lacks the dash and "a-2" a numeric world; null input gives null instead of
        // throwing.
        Assert.Null(LevelId.fromString("world 4"));
        Assert.Null(LevelId.fromString("a-2"));
        Assert.Null(LevelId.fromString(null));
    }

    class Cloud : CloudInterface {
        public readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void setCloudValue(string key, string value) { values[key] = value; }
        /// <summary>
        /// Missing keys read as null.
        /// </summary>
        public string cloudValue(string key) { return values.TryGetValue(key, out string v) ? v : null; }
        /// <summary>
        /// Always true, so the cloud always reports changes.
        /// </summary>
        public bool hasCloudUpdates() { return true; }
    }

    [Fact]
    public void cloudSyncMergesBothWays() {
        loadAndRun("Level select");
        var cloud = new Cloud();
        // Key patterns are level_rating_<world>-<level>, world_unlocked_<n>, world_rating_<n> and
        // train_unlocked_<name>. The devices value names another device, other, whose coins sit
        // under coins_other.
        cloud.values["level_rating_4-1"] = "2";
        cloud.values["world_unlocked_3"] = "true";
        cloud.values["world_rating_4"] = "3";
        cloud.values["train_unlocked_bullet"] = "true";
        cloud.values["devices"] = "-other";
        cloud.values["coins_other"] = "30";
        data.setRating(level, Rating.oneStar);
        data.setTrainUnlocked("steam");
        data.setRatingForWorld(WorldId.winterWorld, Rating.oneStar);
        data.changeCoins(5);
        new DataSync(data, cloud).syncGameState();
        // Cloud-only values come in: 4-1 at two stars, world 3 unlocked, world 4 at three stars
        // and the bullet train. Local values go out: 4-2 as 1, world 0 unlocked, world 3 at one
        // star and the steam train.
        Assert.Equal(Rating.twoStars, data.getRating(new LevelId(WorldId.grasslandsWorld, 1)));
        Assert.Equal("1", cloud.values["level_rating_4-2"]);
        Assert.True(data.worldIsUnlocked(WorldId.winterWorld));
        Assert.Equal("true", cloud.values["world_unlocked_0"]);
        Assert.Equal(Rating.threeStars, data.ratingForWorld(WorldId.grasslandsWorld));
        Assert.Equal("1", cloud.values["world_rating_3"]);
        Assert.True(data.isTrainUnlocked("bullet"));
        Assert.Equal("true", cloud.values["train_unlocked_steam"]);
        // The other device's 30 coins are kept apart under coins_cloud, and this device's 5 are
        // published under its own coins_ key.
        Assert.Equal(30, PlayerPrefs.GetInt("coins_cloud"));
        Assert.Contains(cloud.values.Keys, k => k.StartsWith("coins_") && k != "coins_other" && cloud.values[k] == "5");
    }
}
