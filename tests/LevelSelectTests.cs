/*
 * Drives the level select scene through the host. Helpers find objects by name, with
 * Level{world}-{n} naming level buttons and Chest{world} naming chests, and field reads a named
 * member of a component through EngineHost.get. Each test sets save data through data before
 * loading the scene, then checks buttons, hats, chests, trophies, the world complete screen and
 * the animated dragon and catapult, moving time on with frames, seconds or until.
 */
using System.Linq;
using LevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;

public class LevelSelectTests : GameTest {
    static T get<T>(string name) { return EngineHost.find(name).GetComponent<T>(); }
    /// <summary>
    /// The cast to T happens at run time, so a member of another type fails only when the test
    /// runs.
    /// </summary>
    static T field<T>(Component c, string name) { return (T)EngineHost.get(c, name); }
    static LevelButton level(int world, int n) { return get<LevelButton>("Level" + world + "-" + n); }
    /// <summary>
    /// The one-number forms of level, label and hat address world 0.
    /// </summary>
    static LevelButton level(int n) { return level(0, n); }
    static string label(int world, int n, string f) { return field<Text>(level(world, n), f).text; }
    static string label(int n, string f) { return label(0, n, f); }
    static string text(string name) { return get<Text>(name).text; }
    static string hat(int world, int n) { return field<Image>(level(world, n), "hatImage").sprite.name; }
    static string hat(int n) { return hat(0, n); }
    static bool shown(string name) { return GameObject.Find(name) != null; }
    static LevelId id(int n) { return new LevelId(WorldId.tutorialWorld, n); }

    [Fact]
    public void everyWorldIsAnIslandItsLevelsEnterOnlyWhenUnlocked() {
        // Two stars on tutorial level 1 are expected to show as the twoStars hat on button 0-1.
        data.setRating(id(1), Rating.twoStars);
        loadAndRun("Level select");
        Assert.Equal(25, Object.FindObjectsOfType<CampaignWorld>().Length);
        Assert.Equal(("First Steps", "10", "60", "Low Gravity"), (label(1, "levelName"), label(1, "passengerLabel"), label(1, "timeLabel"), label(1, 1, "levelName")));
        Assert.Equal(("Hats/tutorial twoStars", "hat available", "hat unavailable"), (hat(1), hat(2), hat(4, 1)));
        Assert.Equal(("World locked", new Color(0.7f, 0.7f, 0.7f)), (label(3, 1, "levelName"), field<Image>(level(3, 1), "backImage").color));
        Assert.Equal("Chest2 Chest3 Chest4 Chest5 Chest6 Chest7 Chest8 Chest9 Chest10 Chest11 Chest12 Chest13 Chest14 Chest15 Chest16 Chest17 Chest18",
            string.Join(" ", Object.FindObjectsOfType<LevelSelectChest>().Select(c => c.name)));
        Assert.True(field<Fade>(level(1), "finger").gameObject.activeSelf);
        // World 3 is locked, so clicking its level, then the enter button, then pressing Return
        // must all leave the scene unchanged.
        EngineHost.click("Level3-1");
        EngineHost.click("EnterButton");
        EngineHost.keys("return");
        EngineHost.step();
        Assert.Equal("Level select", EngineHost.activeScene);

        // Unlocking medievalPortalWorld lets level 19-2 load and removes the finger hint from
        // level 0-1; the saved selected world is expected to be medievalForestWorld.
        data.setWorldUnlocked(WorldId.medievalPortalWorld);
        loadAndRun("Level select");
        Assert.False(field<Fade>(level(1), "finger").gameObject.activeSelf);
        EngineHost.click("Level19-2");
        EngineHost.keys("return");
        EngineHost.step();
        Assert.Equal(("world 19-2", (WorldId?)WorldId.medievalForestWorld), (EngineHost.activeScene, data.getSaveFile().selectedWorld));
        // After restart the camera rig is expected to be centred on island 19 along x.
        restart();
        loadAndRun("Level select");
        Assert.Equal(get<Transform>("Island19").position.x, Camera.main.transform.parent.position.x);
    }

    [Fact]
    public void openingOneLevelClosesTheOtherAndEnteringLoadsIt() {
        loadAndRun("Level select");
        int opened = 0;
        level(1).onOpen.AddListener(b => opened++);
        EngineHost.click("Level0-1");
        var audio = level(1).GetComponent<AudioSource>();
        Assert.Equal((1, "open", true, true), (opened, audio.clip.name, audio.isPlaying, shown("EnterButton")));
        // Selecting level 1 directly does not raise onOpen, so opened stays 1; clicking level 2
        // must then deselect it.
        level(1).setSelected(true);
        EngineHost.click("Level0-2");
        EngineHost.seconds(0.5f);
        Assert.Equal((1, false, true), (opened, level(1).isSelected(), level(2).isSelected()));
        Assert.Single(Object.FindObjectsOfType<LevelEnterButton>());
        EngineHost.click("EnterButton");
        Assert.Equal("world 0-2", EngineHost.activeScene);
    }

    [Fact]
    public void aLevelWonInAnyWorldStepsItsHatUpAndRatesItsWorldOnce() {
        data.setWorldUnlocked(WorldId.grasslandsWorld);
        for (int n = 1; n <= 3; n++) data.setRating(new LevelId(WorldId.grasslandsWorld, n), Rating.threeStars);
        // Grasslands level 3 is marked as just won, with one star before and three now; the hat is
        // expected to step to two stars after 0.35 s and to three after another 0.3 s, when the
        // trophy title shows and justCompletedLevel is cleared.
        data.justCompletedLevel = new SaveFile.JustCompletedLevel { levelId = new LevelId(WorldId.grasslandsWorld, 3), previousRating = Rating.oneStar };
        loadAndRun("Level select");
        Assert.Equal("Hats/grasslands oneStar", hat(4, 3));
        EngineHost.seconds(0.35f);
        Assert.Equal("Hats/grasslands twoStars", hat(4, 3));
        EngineHost.seconds(0.3f);
        Assert.Equal(("Hats/grasslands threeStars", null, "You earned the gold Grasslands trophy!"), (hat(4, 3), data.justCompletedLevel, text("Title")));
        Assert.Equal(Rating.threeStars, data.ratingForWorld(WorldId.grasslandsWorld));

        // Loading again keeps the three-star hat and shows no world complete screen, since
        // justCompletedLevel is now null.
        loadAndRun("Level select");
        Assert.Equal("Hats/grasslands threeStars", hat(4, 3));
        Assert.False(shown("WorldCompleteScreen"));
    }

    static LevelSelectChest chest(int world) { return get<LevelSelectChest>("Chest" + world); }
    static bool pulsing(int world) { return field<Pulse>(chest(world), "pulseEffect").gameObject.activeSelf; }

    [Fact]
    public void aChestOpensWhenAvailableAndUnlocksItsWorld() {
        loadAndRun("Level select");
        // At first chest 4 pulses and chest 3 does not, and clicking chest 3 is expected to unlock
        // nothing.
        Assert.Equal((false, true), (pulsing(3), pulsing(4)));
        EngineHost.click("Chest3");
        EngineHost.seconds(3.6f);
        Assert.False(data.worldIsUnlocked(WorldId.winterWorld));

        // Opening takes two clicks: the first only shakes the chest; the second opens it and emits
        // 30 to 39 particles, and 1.5 s later grasslands is unlocked, the pulse moves to chest 3
        // and the world button shows.
        EngineHost.click("Chest4");
        Assert.True(field<LevelSelectChestShake>(chest(4), "chestShake").enabled);
        EngineHost.seconds(1);
        Assert.False(shown("WorldButton"));
        EngineHost.click("Chest4");
        EngineHost.seconds(1);
        Assert.True(field<GameObject>(chest(4), "openChest").activeSelf);
        Assert.InRange(field<ParticleSystem>(chest(4), "particles").emittedCount, 30, 39);
        EngineHost.seconds(1.5f);
        Assert.Equal((true, true, true, false), (data.worldIsUnlocked(WorldId.grasslandsWorld), level(4, 1).isAvailable(), pulsing(3), pulsing(4)));
        Assert.True(shown("WorldButton"));
        // The camera rig is expected to stay where it is put once the chest has opened.
        Camera.main.transform.parent.position = Vector3.zero;
        EngineHost.step();
        Assert.Equal(Vector3.zero, Camera.main.transform.parent.position);

        // On a fresh load the chest is already open and emits no particles.
        loadAndRun("Level select");
        EngineHost.click("Chest4");
        EngineHost.seconds(2.1f);
        Assert.Equal((true, 0), (field<GameObject>(chest(4), "openChest").activeSelf, field<ParticleSystem>(chest(4), "particles").emittedCount));
    }

    [Fact]
    public void aChestUnlocksItsPieceBundleAndOpensTheEditor() {
        loadAndRun("Level select");
        var build = get<LevelSelectBuildButton>("BuildButton");
        Assert.Equal(("locked", "World locked", false), (get<Image>("BuildIcon").sprite.name, text("BuildLabel"), get<Button>("BuildButton").enabled));
        Assert.False(shown("PiecesUnlockedScreen"));
        openGrasslandsChest();
        Assert.Equal(("Level editor unlocked!", "7 new pieces added to the level editor"), (text("PiecesTitle"), text("PiecesSubtitle")));
        var screen = get<LevelSelectPiecesUnlockedScreen>("PiecesUnlockedScreen");
        Assert.Equal(("track", "switch", "road"), (field<RawImage>(screen, "image1").texture.name, field<RawImage>(screen, "image2").texture.name, field<RawImage>(screen, "image3").texture.name));
        Assert.True(data.pieceBundleUnlocked(Resources.Load<PieceBundle>("Bundles/classic")));
        Assert.Equal(("build", "Level editor"), (get<Image>("BuildIcon").sprite.name, text("BuildLabel")));
        // Entering the editor is expected to clear playOnlineLevelMode and open on the classic
        // theme, with the lock over winter, since only classic is unlocked here.
        EditorController.playOnlineLevelMode = true;
        EngineHost.click("BuildButton");
        EngineHost.step();
        Assert.Equal(("Level editor", false), (EngineHost.activeScene, EditorController.playOnlineLevelMode));
        Assert.Equal(("classic", "winterTheme"), (Object.FindObjectOfType<EditorController>().level.theme.id, EngineHost.find("Locked").transform.parent.name));

        loadAndRun("Level select");
        EngineHost.click("Chest3");
        EngineHost.seconds(3.6f);
        // Chest 3 adds one piece, so only the first container is shown.
        Assert.Equal(("New pieces unlocked!", "1 new pieces added to the level editor"), (text("PiecesTitle"), text("PiecesSubtitle")));
        Assert.Equal((true, false), (shown("Container1"), shown("Container2")));
    }

    [Fact]
    public void theRocketRoutinePlaysOnceWhenTheFiveTrophyWorldsAreRated() {
        // Four trophy worlds get one star, and silo safari level 2 is marked as just won with
        // levels 1 and 2 rated; the test expects this to make the fifth rated world and start the
        // routine.
        foreach (WorldId world in new[] { WorldId.rainbowRailWorld, WorldId.harvestHaulWorld, WorldId.trunkTroubleWorld, WorldId.metroBossWorld })
            data.setRatingForWorld(world, Rating.oneStar);
        data.setRating(new LevelId(WorldId.siloSafariWorld, 1), Rating.twoStars);
        data.setRating(new LevelId(WorldId.siloSafariWorld, 2), Rating.oneStar);
        data.justCompletedLevel = new SaveFile.JustCompletedLevel { levelId = new LevelId(WorldId.siloSafariWorld, 2) };
        loadAndRun("Level select");
        Assert.True(shown("rainbowRailTrophy shine"));
        Assert.True(pulsing(15));
        // After restart the shine stays off, so the routine is expected to run only on the load
        // that follows the win.
        restart();
        loadAndRun("Level select");
        Assert.False(shown("rainbowRailTrophy shine"));
    }

    static string material(string name) { return get<MeshRenderer>(name).sharedMaterial.name; }

    [Fact]
    public void trophiesTakeTheirWorldsMaterialAndSpin() {
        data.setRatingForWorld(WorldId.rainbowRailWorld, Rating.twoStars);
        for (int n = 1; n <= 3; n++) data.setRating(id(n), Rating.oneStar);
        loadAndRun("Level select");
        // Materials are expected to follow the world rating: silver for two stars, empty for none,
        // and bronze for WorldTrophy0, whose three tutorial levels have one star.
        Assert.Equal(("silver", "empty", "bronze"), (material("rainbowRailTrophy"), material("skyscraberTrophy"), material("WorldTrophy0")));
        var trophies = get<LevelSelectTrophies>("LevelSelectTrophies");
        // Started by hand, the routine is expected to light rainbowRail's shine within two frames,
        // turning the trophy, and skyscraber's only after a further 0.3 s.
        trophies.StartCoroutine(trophies.allUnlockedRoutine());
        EngineHost.frames(2);
        Assert.Equal((true, false), (shown("rainbowRailTrophy shine"), shown("skyscraberTrophy shine")));
        Assert.NotEqual(0, get<Transform>("rainbowRailTrophy").localEulerAngles.y);
        EngineHost.seconds(0.3f);
        Assert.True(shown("skyscraberTrophy shine"));
    }

    [Fact]
    public void theWorldCompleteScreenNamesTheTrophy() {
        loadAndRun("Level select");
        string[] metals = { "bronze", "silver", "gold" };
        // (int)r − 1 indexes metals, so oneStar to threeStars are taken as 1 to 3, and oneStar
        // gives bronze.
        for (Rating r = Rating.oneStar; r <= Rating.threeStars; r++) {
            get<LevelSelectButtons>("LevelSelectButtons").showWorldCompleteScreen(r, "4");
            Assert.Equal("You earned the " + metals[(int)r - 1] + " Grasslands trophy!", text("Title"));
            Assert.Equal(("completed region " + (int)r).localized(), text("Subtitle"));
        }
    }

    /// <summary>
    /// Steps at most 3000 frames and then asserts, so a condition that never holds fails the test
    /// instead of hanging it.
    /// </summary>
    static void until(System.Func<bool> condition) {
        for (int i = 0; i < 3000 && !condition(); i++) EngineHost.step();
        Assert.True(condition());
    }

    [Fact]
    public void dragonAndCatapultFireOnTheirRolls() {
        loadAndRun("Level select");
        // with is given the chance fields by name; with fireChance 1 and roarChance 0 the dragon
        // is expected to reach FireBreath.
        var dragon = get<Dragon>("Dragon").with("fireChance", 1f).with("roarChance", 0f);
        var animator = get<Animator>("Dragon");
        until(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|FireBreath"));
        // The particles are expected to start one step after FireBreath begins, but the fire sound
        // only about 1.55 s later.
        EngineHost.step();
        Assert.Equal((true, false), (get<ParticleSystem>("Dragon").isPlaying, get<AudioSource>("fireSound").isPlaying));
        EngineHost.seconds(1.55f);
        Assert.True(get<AudioSource>("fireSound").isPlaying);

        dragon.with("fireChance", 0f).with("roarChance", 1f);
        // The roar sound is likewise expected to lag the Roar state, by about 2.1 s.
        until(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|Roar"));
        Assert.False(get<AudioSource>("roarSound").isPlaying);
        EngineHost.seconds(2.1f);
        Assert.True(get<AudioSource>("roarSound").isPlaying);
        // The catapult only needs to reach Shoot once its fire chance is 1.
        get<Catapult>("Catapult").with("fireChance", 1f);
        until(() => get<Animator>("Catapult").GetCurrentAnimatorStateInfo(0).IsName("Shoot"));
    }
}
