using LevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;

public class LevelSelectTests : GameTest {
    static T get<T>(string name) { return EngineHost.find(name).GetComponent<T>(); }
    static T field<T>(Component c, string name) { return (T)EngineHost.get(c, name); }
    static LevelButton level(int n) { return get<LevelButton>("Level" + n); }
    static string label(int n, string f) { return field<Text>(level(n), f).text; }
    static string text(string name) { return get<Text>(name).text; }
    static string hat(int n) { return field<Image>(level(n), "hatImage").sprite.name; }
    static bool shown(string name) { return GameObject.Find(name) != null; }
    static LevelId id(int n) { return new LevelId(WorldId.tutorialWorld, n); }

    [Fact]
    public void levelsShowTheirDataAndALockedWorldIsShut() {
        data.setRating(id(1), Rating.twoStars);
        loadAndRun("Level select");
        Assert.Equal(("First Steps", "10", "60"), (label(1, "levelName"), label(1, "passengerLabel"), label(1, "timeLabel")));
        Assert.Equal(("Hats/tutorial twoStars", "hat available"), (hat(1), hat(2)));

        data.getSaveFile().selectedWorld = WorldId.winterWorld;
        loadAndRun("Level select");
        Assert.Equal(("World locked", new Color(0.7f, 0.7f, 0.7f)), (label(1, "levelName"), field<Image>(level(1), "backImage").color));
        EngineHost.click("Level1");
        EngineHost.click("EnterButton");
        EngineHost.keys("return");
        EngineHost.step();
        Assert.Equal("Level select", EngineHost.activeScene);
    }

    [Fact]
    public void selectingPopsEnterAndEnteringLoadsTheLevel() {
        loadAndRun("Level select");
        int opened = 0;
        level(1).onOpen.AddListener(b => opened++);
        EngineHost.click("Level1");
        var audio = level(1).GetComponent<AudioSource>();
        Assert.Equal((1, "open", true, true), (opened, audio.clip.name, audio.isPlaying, shown("EnterButton")));
        level(1).setSelected(true);
        Assert.Equal(1, opened);
        level(2).setData(null);
        Assert.Equal("???", label(2, "levelName"));
        EngineHost.click("EnterButton");
        Assert.Equal("world 0-1", EngineHost.activeScene);

        loadAndRun("Level select");
        EngineHost.click("Level2");
        EngineHost.keys("return");
        EngineHost.step();
        Assert.Equal("world 0-2", EngineHost.activeScene);
    }

    [Fact]
    public void aWonLevelsHatStepsUpOnce() {
        for (int n = 1; n <= 3; n++) data.setRating(id(n), Rating.threeStars);
        data.justCompletedLevel = new SaveFile.JustCompletedLevel { levelId = id(3), previousRating = Rating.oneStar };
        loadAndRun("Level select");
        Assert.Equal("Hats/tutorial oneStar", hat(3));
        EngineHost.seconds(0.35f);
        Assert.Equal("Hats/tutorial twoStars", hat(3));
        EngineHost.seconds(0.3f);
        Assert.Equal(("Hats/tutorial threeStars", null, "You earned the gold Tutorial trophy!"), (hat(3), data.justCompletedLevel, text("Title")));

        loadAndRun("Level select");
        Assert.Equal("Hats/tutorial threeStars", hat(3));
        Assert.False(shown("WorldCompleteScreen"));
    }

    [Fact]
    public void onlyAnAvailableChestOpensOnATapWithInputBlocked() {
        loadAndRun("Level select");
        EngineHost.click("Chest");
        EngineHost.seconds(3.6f);
        Assert.Equal((false, false), (shown("Pulse"), data.worldIsUnlocked(WorldId.winterWorld)));

        data.setWorldUnlocked(WorldId.grasslandsWorld);
        loadAndRun("Level select");
        Assert.True(shown("Pulse"));
        EngineHost.click("Chest");
        Assert.True(get<LevelSelectChestShake>("ClosedChest").enabled);
        EngineHost.click("Chest");
        EngineHost.seconds(2);
        Assert.True(shown("OpenChest"));
        Assert.InRange(get<ParticleSystem>("Particles").emittedCount, 30, 39);
        EngineHost.seconds(1.5f);
        Assert.True(data.worldIsUnlocked(WorldId.winterWorld));

        loadAndRun("Level select");
        EngineHost.click("Chest");
        EngineHost.seconds(2.1f);
        Assert.Equal((true, false, 0), (shown("OpenChest"), shown("Pulse"), get<ParticleSystem>("Particles").emittedCount));
    }

    static string material(string name) { return get<MeshRenderer>(name).sharedMaterial.name; }

    [Fact]
    public void trophiesTakeTheirWorldsMaterialAndSpin() {
        data.setRatingForWorld(WorldId.rainbowRailWorld, Rating.twoStars);
        for (int n = 1; n <= 3; n++) data.setRating(id(n), Rating.oneStar);
        loadAndRun("Level select");
        Assert.Equal(("silver", "empty", "bronze"), (material("rainbowRailTrophy"), material("skyscraberTrophy"), material("WorldTrophy")));
        var trophies = get<LevelSelectTrophies>("LevelSelectTrophies");
        trophies.StartCoroutine(trophies.allUnlockedRoutine());
        EngineHost.frames(2);
        Assert.Equal((true, false), (shown("rainbowRailTrophy shine"), shown("skyscraberTrophy shine")));
        Assert.NotEqual(0, get<Transform>("rainbowRailTrophy").localEulerAngles.y);
        EngineHost.seconds(0.3f);
        Assert.True(shown("skyscraberTrophy shine"));
    }

    [Fact]
    public void screensAndBuildButtonShowTheirState() {
        loadAndRun("Level select");
        string[] metals = { "bronze", "silver", "gold" };
        for (Rating r = Rating.oneStar; r <= Rating.threeStars; r++) {
            get<LevelSelectButtons>("LevelSelectButtons").showWorldCompleteScreen(r, "4");
            Assert.Equal("You earned the " + metals[(int)r - 1] + " Grasslands trophy!", text("Title"));
            Assert.Equal(("completed region " + (int)r).localized(), text("Subtitle"));
        }
        var pieces = get<LevelSelectPiecesUnlockedScreen>("PiecesUnlockedScreen");
        pieces.setFirstUnlock(true);
        Assert.Equal("Level editor unlocked!", text("PiecesTitle"));
        pieces.setFirstUnlock(false);
        pieces.setPiecesUnlocked(5);
        Assert.Equal(("New pieces unlocked!", "5 new pieces added to the level editor"), (text("PiecesTitle"), text("PiecesSubtitle")));
        pieces.setImage2(new Texture2D(1, 1));
        Assert.Equal((false, true, false), (shown("Container1"), shown("Container2"), shown("Container3")));

        var build = get<LevelSelectBuildButton>("BuildButton");
        build.setLocked(true);
        Assert.Equal(("locked", "World locked"), (get<Image>("BuildIcon").sprite.name, text("BuildLabel")));
        EngineHost.click("BuildButton");
        Assert.Equal("Level select", EngineHost.activeScene);
        build.setLocked(false);
        Assert.Equal(("build", "Level editor", Color.white), (get<Image>("BuildIcon").sprite.name, text("BuildLabel"), get<Text>("BuildLabel").color));
        EditorController.playOnlineLevelMode = true;
        EngineHost.click("BuildButton");
        Assert.Equal(("Level editor", false), (EngineHost.activeScene, EditorController.playOnlineLevelMode));
    }

    static void until(System.Func<bool> condition) {
        for (int i = 0; i < 3000 && !condition(); i++) EngineHost.step();
        Assert.True(condition());
    }

    [Fact]
    public void dragonAndCatapultFireOnTheirRolls() {
        loadAndRun("Level select");
        var dragon = get<Dragon>("Dragon").with("fireChance", 1f).with("roarChance", 0f);
        var animator = get<Animator>("Dragon");
        until(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|FireBreath"));
        EngineHost.step();
        Assert.Equal((true, false), (get<ParticleSystem>("Dragon").isPlaying, get<AudioSource>("fireSound").isPlaying));
        EngineHost.seconds(1.55f);
        Assert.True(get<AudioSource>("fireSound").isPlaying);

        dragon.with("fireChance", 0f).with("roarChance", 1f);
        until(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|Roar"));
        Assert.False(get<AudioSource>("roarSound").isPlaying);
        EngineHost.seconds(2.1f);
        Assert.True(get<AudioSource>("roarSound").isPlaying);
        get<Catapult>("Catapult").with("fireChance", 1f);
        until(() => get<Animator>("Catapult").GetCurrentAnimatorStateInfo(0).IsName("Shoot"));
    }
}
