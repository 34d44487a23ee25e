// Host code: the "Level select" scene, built as the scene holds it.
using UnityEngine;
using UnityEngine.UI;

namespace Example {
    public static class LevelSelectScene {
        public static void register() {
            EngineHost.registerScene("Level select", () => {
                Build.mainCamera().gameObject.add<CameraHandler>();
                Build.obj("Music", null, typeof(AudioSource)).tag = "Music";
                Build.obj("Ambience", null, typeof(AudioSource));
                Transform canvas = Build.canvas().transform;
                settings(canvas);
            });
        }

        static SettingsPopup settings(Transform canvas) {
            var popup = Build.ui("SettingsPopup", canvas).add<SettingsPopup>();
            var reset = Build.ui("ResetDataPopup", canvas).add<PopupMessage>();
            var accept = Build.button("Accept", reset.transform, reset, "accept");
            Build.button("Cancel", reset.transform, reset, "cancel");
            reset.with("acceptButton", accept).with("acceptLabel", Build.text("AcceptLabel", accept.transform, "Reset"));
            reset.gameObject.SetActive(false);
            var languages = Build.obj("LanguageScreen").add<LanguageScreen>()
                .with("languages", new[] { SystemLanguage.English, SystemLanguage.German, SystemLanguage.French })
                .with("flags", new[] { Build.sprite("flag English"), Build.sprite("flag German"), Build.sprite("flag French") });
            popup.with("soundValue", Build.text("SoundValue", popup.transform)).with("languageFlag", Build.image("LanguageFlag", popup.transform))
                .with("resetDataPopup", reset).with("changeScene", Build.obj("ChangeScene").add<ChangeScene>()).with("languageScreen", languages);
            Build.button("SoundButton", popup.transform, popup, "updateSoundSetting");
            Build.button("ResetButton", popup.transform, popup, "showResetData");
            Build.button("QuitButton", popup.transform, popup, "quitGame");
            Build.button("SettingsButton", canvas, popup, "toggle");
            return popup;
        }
    }
}
