/*
 * Exercises the settings popup of the level-select scene: the sound setting's three-step cycle and
 * how it mutes the music and ambience sources, the reset-data countdown, language flags and
 * localized strings, and the popup's toggle and quit buttons. Every fact loads Level select,
 * usually through openSettings, and some call restart to show which choices survive a new session.
 * The text, muted and flag helpers find their object by name on each call, so they read the
 * current scene even after a reload.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest {
    static string text(string name) { return EngineHost.find(name).GetComponent<Text>().text; }
    static bool muted(string name) { return EngineHost.find(name).GetComponent<AudioSource>().mute; }

    /// <summary>
    /// The settings objects that the facts query, such as SoundValue, ResetButton and LanguageFlag,
    /// are only looked up after this click has opened the popup.
    /// </summary>
    void openSettings() {
        loadAndRun("Level select");
        EngineHost.click("SettingsButton");
    }

    [Fact]
    public void soundCyclesThroughOnNoMusicOffAndIsKeptAfterARestart() {
        openSettings();
        Assert.Equal("On", text("SoundValue"));
        // Calling updateSoundSetting directly has the same effect as a SoundButton click: On
        // becomes No music, which mutes Music but keeps Ambience audible.
        EngineHost.call("SettingsPopup", "updateSoundSetting");
        Assert.Equal(("No music", true, false), (text("SoundValue"), muted("Music"), muted("Ambience")));
        EngineHost.click("SoundButton");
        Assert.Equal(("Off", true, true), (text("SoundValue"), muted("Music"), muted("Ambience")));
        EngineHost.click("SoundButton");
        Assert.Equal(("On", false, false), (text("SoundValue"), muted("Music"), muted("Ambience")));
        // This fourth step brings the cycle back to No music before the restart, so the later
        // check shows that the stored value was kept rather than reset to On.
        EngineHost.click("SoundButton");

        restart();
        openSettings();
        Assert.Equal(("No music", true, false), (text("SoundValue"), muted("Music"), muted("Ambience")));
    }

    [Fact]
    public void theSoundSettingHoldsForSourcesMadeAfterTheSceneStarts() {
        // The setting is written before any scene loads, so the assertions cover sources created
        // afterwards: the editor's sources once Build is pressed, and the level's sources once
        // Play is pressed.
        Preferences.soundsEnabled = Preferences.SoundSetting.noMusic;
        openGrasslandsChest();
        EngineHost.click("BuildButton");
        EngineHost.frames(2);
        Assert.Equal((true, false), (muted("Editor music"), muted("Editor audio")));
        EngineHost.click("Play");
        EngineHost.frames(2);
        Assert.Equal((true, false, true), (muted("Music"), muted("Ambience"), muted("Editor music")));
    }

    [Fact]
    public void resetDataAcceptsOnlyAfterItsCountdownAndCancelKeepsTheData() {
        LevelId level = data.worldController.levels[0].levelId;
        openSettings();
        data.setRating(level, Rating.twoStars);
        // The Accept label starts a countdown at 3, and Cancel closes the popup without touching
        // the two-star rating.
        EngineHost.click("ResetButton");
        Assert.Equal("3", text("AcceptLabel"));
        EngineHost.click("Cancel");
        Assert.Null(GameObject.Find("ResetDataPopup"));
        Assert.Equal(Rating.twoStars, data.getRating(level));

        EngineHost.click("ResetButton");
        // A click on Accept during the countdown is ignored, so the rating stays. After just over
        // 3 seconds the label reads Reset, and a second click clears the data and switches to the
        // Wait scene.
        EngineHost.click("Accept");
        Assert.Equal(Rating.twoStars, data.getRating(level));
        EngineHost.seconds(3.1f);
        Assert.Equal("Reset", text("AcceptLabel"));
        EngineHost.click("Accept");
        Assert.Equal("Wait", EngineHost.activeScene);
        Assert.Equal(Rating.notCompleted, data.getRating(level));
    }

    static string flag() { return EngineHost.find("LanguageFlag").GetComponent<Image>().sprite.name; }

    [Fact]
    public void flagAndStringsFollowTheLanguageWithFallbacks() {
        openSettings();
        Assert.Equal(("flag English", "On"), (flag(), text("SoundValue")));
        // localized looks up the receiver as a key. A missing key yields the given fallback, or
        // the key itself when there is no fallback.
        Assert.Equal("World locked", "world locked".localized("Locked"));
        Assert.Equal("Fallback", "no such key".localized("Fallback"));
        Assert.Equal("no such key", "no such key".localized());

        data.setLanguage(SystemLanguage.French);
        // In French this key gives the fallback "Locked", and the key itself when no fallback is
        // passed.
        Assert.Equal("Locked", "world locked".localized("Locked"));
        Assert.Equal("world locked", "world locked".localized());
    }

    [Fact]
    public void aFlagOfTheLanguageScreenReloadsTheSceneInItsLanguageAndIsKeptAfterARestart() {
        openSettings();
        EngineHost.click("LanguageFlag");
        // Choosing a language reloads the scene. After two frames the popup is gone and must be
        // reopened to see the German flag and the German sound label "An".
        EngineHost.click("German");
        EngineHost.frames(2);
        Assert.Null(GameObject.Find("SettingsPopup"));
        EngineHost.click("SettingsButton");
        Assert.Equal(("flag German", "An"), (flag(), text("SoundValue")));

        restart();
        openSettings();
        Assert.Equal(("flag German", "An"), (flag(), text("SoundValue")));
        // Switching back to English restores the English flag and label, which shows the choice
        // can be changed again after a restart.
        EngineHost.click("LanguageFlag");
        EngineHost.click("English");
        EngineHost.frames(2);
        EngineHost.click("SettingsButton");
        Assert.Equal(("flag English", "On"), (flag(), text("SoundValue")));
    }

    [Fact]
    public void toggleShowsAndHidesThePopupAndQuitEndsTheGame() {
        loadAndRun("Level select");
        Assert.Null(GameObject.Find("SettingsPopup"));
        EngineHost.click("SettingsButton");
        Assert.NotNull(GameObject.Find("SettingsPopup"));
        EngineHost.click("SettingsButton");
        Assert.Null(GameObject.Find("SettingsPopup"));
        EngineHost.click("SettingsButton");
        // The host records the quit request in quitRequested, and the fact checks that flag.
        EngineHost.click("QuitButton");
        Assert.True(EngineHost.quitRequested);
    }
}
