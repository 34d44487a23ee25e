/*
 * Checks the world rules held by the level-select data and its WorldController. It covers which
 * worlds become available as their neighbours unlock, and how portal worlds and their sub-worlds
 * share ratings. It also covers when the rocket world opens, and how a world's rating is derived
 * from its levels and raised as a Steam achievement. The constructor loads Level select, and xUnit
 * builds a new instance for every fact, so each fact starts from a freshly loaded scene.
 */
using UnityEngine;
using Xunit;

public class WorldRulesTests : GameTest {
    public WorldRulesTests() { loadAndRun("Level select"); }

    [Fact]
    public void worldsOpenAsTheirNeighboursUnlock() {
        Assert.True(data.worldIsUnlocked(WorldId.tutorialWorld));
        Assert.True(data.worldAvailable(WorldId.grasslandsWorld));
        Assert.False(data.worldAvailable(WorldId.winterWorld));
        Assert.False(data.worldAvailable(WorldId.industrialWorld));
        // Unlocking grasslands makes winter available, unlocking woodlands opens industrial, and
        // unlocking the medieval portal opens castle and also unlocks dragon.
        data.setWorldUnlocked(WorldId.grasslandsWorld);
        Assert.True(data.worldAvailable(WorldId.winterWorld));
        Assert.False(data.worldAvailable(WorldId.industrialWorld));
        data.setWorldUnlocked(WorldId.woodlandsWorld);
        Assert.True(data.worldAvailable(WorldId.industrialWorld));
        Assert.False(data.worldAvailable(WorldId.medievalCastleWorld));
        data.setWorldUnlocked(WorldId.medievalPortalWorld);
        Assert.True(data.worldAvailable(WorldId.medievalCastleWorld));
        Assert.True(data.worldIsUnlocked(WorldId.medievalDragonWorld));
        Assert.False(data.worldAvailable(WorldId.rainbowRailWorld));
    }

    [Fact]
    public void subWorldsShareTheirPortalsRatingAndTheRocketNeedsFiveWorlds() {
        // Rating the desert sub-world sets the same rating for its portal and for the other
        // western sub-world.
        data.setRatingForWorld(WorldId.westernDesertWorld, Rating.twoStars);
        Assert.Equal(Rating.twoStars, data.ratingForWorld(WorldId.westernPortalWorld));
        Assert.Equal(Rating.twoStars, data.ratingForWorld(WorldId.westernPrarieWorld));
        WorldId[] needed = { WorldId.rainbowRailWorld, WorldId.harvestHaulWorld, WorldId.trunkTroubleWorld, WorldId.metroBossWorld, WorldId.siloSafariWorld };
        // rocketWorldReady stays false until all five worlds have a rating. After the last one,
        // the rocket world is available.
        foreach (WorldId w in needed) {
            Assert.False(data.rocketWorldReady());
            data.setRatingForWorld(w, Rating.oneStar);
        }
        Assert.True(data.worldAvailable(WorldId.rocketWorld));
    }

    [Fact]
    public void aWorldsRatingIsItsLowestLevelOnceAllAreRated() {
        WorldController worlds = data.worldController;
        data.setRating(new LevelId(WorldId.winterWorld, 1), Rating.threeStars);
        data.setRating(new LevelId(WorldId.winterWorld, 2), Rating.twoStars);
        // The rating stays notCompleted while level 3 is unrated. Once levels 1 to 3 are rated 3,
        // 2 and 3 stars, the lowest, two stars, is returned.
        Assert.Equal(Rating.notCompleted, worlds.calculateRatingForWorld(WorldId.winterWorld, true));
        data.setRating(new LevelId(WorldId.winterWorld, 3), Rating.threeStars);
        Assert.Equal(Rating.twoStars, worlds.calculateRatingForWorld(WorldId.winterWorld, false));
        // With false the result is only returned and the stored rating remains notCompleted. With
        // true the result is saved.
        Assert.Equal(Rating.notCompleted, data.ratingForWorld(WorldId.winterWorld));
        worlds.calculateRatingForWorld(WorldId.winterWorld, true);
        Assert.Equal(Rating.twoStars, data.ratingForWorld(WorldId.winterWorld));
        Assert.Equal("Frozen Lake", worlds.levelForId(new LevelId(WorldId.winterWorld, 2)).levelName);
        // Winter has three levels, so a fourth id maps to no world.
        Assert.Null(worlds.worldIdForLevel(new LevelId(WorldId.winterWorld, 4)));
    }

    [Fact]
    public void aPortalAndItsSubWorldsAreRatedOverAllTheirLevelsTogether() {
        WorldController worlds = data.worldController;
        data.setRating(new LevelId(WorldId.medievalForestWorld, 1), Rating.threeStars);
        data.setRating(new LevelId(WorldId.medievalForestWorld, 2), Rating.threeStars);
        // The forest levels alone give notCompleted, because its rating also waits on the portal,
        // castle and dragon levels. Once they are all rated two stars, the lowest across all four
        // is two stars.
        Assert.Equal(Rating.notCompleted, worlds.calculateRatingForWorld(WorldId.medievalForestWorld, true));
        foreach (WorldId w in new[] { WorldId.medievalPortalWorld, WorldId.medievalCastleWorld, WorldId.medievalDragonWorld }) {
            foreach (Level level in worlds.worldDataForId(w).levels) data.setRating(level.levelId, Rating.twoStars);
        }
        Assert.Equal(Rating.twoStars, worlds.calculateRatingForWorld(WorldId.medievalForestWorld, true));
        Assert.Equal(Rating.twoStars, worlds.calculateRatingForWorld(WorldId.medievalPortalWorld, false));
        Assert.Equal(Rating.twoStars, data.ratingForWorld(WorldId.medievalDragonWorld));
    }

    [Fact]
    public void aWinInAnUnfinishedWorldRaisesNoWorldAchievement() {
        loadAndRun("world 0-1");
        // Winning 0-1 alone leaves the tutorial world unfinished, so no world achievement is
        // raised. Rating levels 2 and 3 and saving the world rating then unlocks world_0_rating_1.
        EngineHost.click("Win");
        EngineHost.seconds(5);
        EngineHost.click("Return");
        EngineHost.seconds(3);
        Assert.Equal("Level select", EngineHost.activeScene);
        Assert.DoesNotContain("world_0_rating_0", data.steam.client.Achievements.Unlocked);
        data.setRating(new LevelId(WorldId.tutorialWorld, 2), Rating.oneStar);
        data.setRating(new LevelId(WorldId.tutorialWorld, 3), Rating.oneStar);
        data.worldController.calculateRatingForWorld(WorldId.tutorialWorld, true);
        Assert.Contains("world_0_rating_1", data.steam.client.Achievements.Unlocked);
    }
}
