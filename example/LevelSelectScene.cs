// Host code: the "Level select" scene, built as the scene holds it.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example {
    /// <summary>
    /// Registers the "Level select" scene with the host as a builder delegate, which creates the
    /// camera rig, the audio and event system objects, the canvas and the menu components, then
    /// links them by named parts. The controller is the hub: it receives the pieces-unlocked
    /// screen, the button bar, the build button, the scene changer and the trophies. trophies()
    /// hands back through an out parameter the four materials that islands() passes to each world's
    /// own trophy, so trophies must be built before islands. Islands come from the game's world
    /// list, one per world, each with its level buttons and, for some worlds, a chest.
    /// </summary>
    public static class LevelSelectScene {
        /// <summary>
        /// Only hands the builder to the host; none of the objects below exist until the host runs
        /// it.
        /// </summary>
        public static void register() {
            EngineHost.registerScene("Level select", () => {
                // The camera is created under a separate CameraRig object because CameraHandler
                // moves the camera's parent when following a target, so the rig slides between
                // islands while the camera keeps its offset.
                Camera camera = Build.mainCamera(Build.obj("CameraRig").transform);
                camera.transform.localPosition = new Vector3(0, 10, -10);
                // Ten units up and ten back, pitched 45 degrees down, so the camera's view line
                // meets the ground plane at the rig's own origin.
                camera.transform.localEulerAngles = new Vector3(45, 0, 0);
                camera.gameObject.add<InputHandler>();
                camera.gameObject.add<CameraHandler>();
                // CameraHandler mutes sources carrying the Music tag under the no-music setting,
                // so this source goes quiet there while Ambience keeps playing.
                Build.obj("Music", null, typeof(AudioSource)).tag = "Music";
                Build.obj("Ambience", null, typeof(AudioSource));
                Build.obj("EventSystem", null, typeof(EventSystem));
                Transform canvas = Build.canvas().transform;
                // The controller and the scene changer are made first because the buttons and
                // screens below name them as targets.
                var controller = Build.obj("LevelSelectController").add<LevelSelectController>();
                var changeScene = Build.obj("ChangeScene").add<ChangeScene>();
                var complete = Build.ui("WorldCompleteScreen", canvas).add<WorldCompleteScreen>();
                complete.with("title", Build.text("Title", complete.transform)).with("subtitle", Build.text("Subtitle", complete.transform));
                // Hidden only after its title and subtitle parts are attached, so the screen
                // starts out of view with its parts in place.
                complete.gameObject.SetActive(false);
                // The button's click target is the controller's build method; the same object then
                // gets LevelSelectBuildButton, which holds both the locked and unlocked sprites to
                // switch between.
                var build = Build.button("BuildButton", canvas, controller, "build").gameObject.add<LevelSelectBuildButton>();
                build.with("icon", Build.image("BuildIcon", build.transform)).with("label", Build.text("BuildLabel", build.transform))
                    .with("button", build.GetComponent<Button>()).with("lockedIcon", Build.sprite("locked")).with("unlockedIcon", Build.sprite("build"));
                // A Pop is added to the settings button and to the build button here, so the build
                // button object carries both LevelSelectBuildButton and Pop.
                var buttons = Build.ui("LevelSelectButtons", canvas).add<LevelSelectButtons>()
                    .with("settingsButton", settings(canvas, changeScene).gameObject.add<Pop>()).with("buildButton", build.gameObject.add<Pop>())
                    .with("worldCompleteScreen", complete).with("freeGiftScreen", hidden(Build.ui("FreeGiftScreen", canvas)));
                // Each of these four is a bare UI object with only a Pop, passed to the button bar
                // under its own name.
                foreach (string pop in new[] { "backButton", "depotButton", "logo", "coins" }) buttons.with(pop, Build.ui(pop, canvas).add<Pop>());
                buttons.with("worldButton", Build.button("WorldButton", canvas, changeScene, "goToWorld").gameObject.add<Pop>());
                // trophies(out materials) runs while this chain is evaluated, so the materials
                // array is filled before islands() reads it on the next line.
                controller.with("piecesUnlockedScreen", piecesUnlocked(canvas)).with("buttons", buttons).with("buildButton", build)
                    .with("changeScene", changeScene).with("trophies", trophies(out Material[] materials));
                islands(materials);
                creatures();
            });
        }

        /// <summary>
        /// Builds the settings popup with its reset-data and language screens and returns the
        /// button that toggles the popup; the caller adds a Pop to it.
        /// </summary>
        static Button settings(Transform canvas, ChangeScene changeScene) {
            var popup = Build.ui("SettingsPopup", canvas).add<SettingsPopup>();
            var reset = Build.ui("ResetDataPopup", canvas).add<PopupMessage>();
            var accept = Build.button("Accept", reset.transform, reset, "accept");
            Build.button("Cancel", reset.transform, reset, "cancel");
            // The accept button is passed both as the button and through its label, which reads
            // "Reset".
            reset.with("acceptButton", accept).with("acceptLabel", Build.text("AcceptLabel", accept.transform, "Reset"));
            reset.gameObject.SetActive(false);
            // The flags below are listed in the same order as these languages.
            var list = new[] { SystemLanguage.English, SystemLanguage.German };
            var languages = Build.ui("LanguageScreen", canvas).add<LanguageScreen>().with("languages", list)
                .with("flags", new[] { Build.sprite("flag English"), Build.sprite("flag German") }).with("changeScene", changeScene);
            // The flags are passed before this loop because each language button's sprite is
            // looked up through flagForLanguage; a button is named after its enum value, e.g.
            // "German", and passes that language to chooseLanguage.
            foreach (var l in list) Build.button(l.ToString(), languages.transform, languages, "chooseLanguage", l).GetComponent<Image>().sprite = languages.flagForLanguage(l);
            languages.gameObject.SetActive(false);
            // The flag button calls SetActive(true) straight on the hidden language screen's
            // object, so opening that screen needs no script method.
            var flag = Build.button("LanguageFlag", popup.transform, languages.gameObject, "SetActive", true).GetComponent<Image>();
            popup.with("soundValue", Build.text("SoundValue", popup.transform)).with("languageFlag", flag)
                .with("resetDataPopup", reset).with("changeScene", changeScene).with("languageScreen", languages);
            Build.button("SoundButton", popup.transform, popup, "updateSoundSetting");
            Build.button("ResetButton", popup.transform, popup, "showResetData");
            Build.button("QuitButton", popup.transform, popup, "quitGame");
            return Build.button("SettingsButton", canvas, popup, "toggle");
        }

        /// <summary>
        /// Returns the same object it deactivates, so a hidden part can be created inline inside a
        /// with chain.
        /// </summary>
        static GameObject hidden(GameObject go) {
            go.SetActive(false);
            return go;
        }

        /// One island per world, apart on the map: a button per level, the world's trophy, and a
        /// chest on every world whose unlock the save keeps (not the tutorial, the moon, or a
        /// sub-world, which follows its portal).
        static void islands(Material[] materials) {
            foreach (JToken world in Game.worlds()) {
                var island = Build.obj("Island" + world["id"]).add<CampaignWorld>();
                island.world = new WorldId((int)world["id"]);
                // Islands sit 30 units apart along x by world id, e.g. world 2 at x 60, so their
                // level buttons and trophies never overlap.
                island.transform.position = new Vector3(island.world.id * 30, 0, 0);
                // The hat theme is loaded from Resources by the world's hatsName and shared by
                // every level button on that island.
                var theme = Resources.Load<HatTheme>((string)world["hatsName"]);
                // Levels are numbered from 1 to the length of the world's levels array, so a world
                // listing 5 levels gets buttons for levels 1 through 5, each named "Level" plus
                // that LevelId's text.
                for (int level = 1; level <= world["levels"].Count(); level++) levelButton("Level" + new LevelId(island.world, level), island.transform, theme);
                var trophy = Build.obj("WorldTrophy" + island.world.id, island.transform, typeof(MeshRenderer)).add<WorldTrophy>().with("world", island.world);
                // Every world trophy gets all four materials, each under the material's own name.
                foreach (Material m in materials) trophy.with(m.name, m);
                // A null parent world id marks a top-level world.
                if (island.world != WorldId.tutorialWorld && island.world != WorldId.moonWorld && WorldId.parentWorldId(island.world) == null) chest(island);
            }
        }

        /// A level button, with its world's hats.
        static void levelButton(string name, Transform island, HatTheme theme) {
            // The level button is built under the island's transform rather than the canvas, so it
            // moves with its island.
            Transform t = Build.ui(name, island).transform;
            var hatImage = Build.image("Hat", t);
            // The hat image object carries the hat's own sound source, pop animation and button
            // besides the image.
            var hat = hatImage.gameObject.add<LevelButtonHat>().with("audioSource", hatImage.gameObject.add<AudioSource>())
                .with("image", hatImage).with("pop", hatImage.gameObject.add<Pop>()).with("button", hatImage.gameObject.add<Button>());
            var enter = Build.button("EnterButton", t).gameObject.add<LevelEnterButton>();
            // The enter button's Button is set directly, since the wiring at the end of this
            // method reads it.
            enter.button = enter.GetComponent<Button>();
            var stats = Build.ui("Stats", t);
            var finger = hidden(Build.ui("Finger", t));
            var button = t.gameObject.add<LevelButton>().with("hatButton", hat).with("enterButton", enter).with("levelName", Build.text("LevelName", t))
                .with("hatImage", hatImage).with("passengerLabel", Build.text("Passengers", stats.transform)).with("timeLabel", Build.text("Time", stats.transform))
                .with("statsPanel", stats).with("backImage", Build.image("Back", t)).with("hardModeButton", Build.ui("HardMode", t))
                .with("hatTheme", theme).with("hatUnavailable", Build.sprite("hat unavailable"))
                .with("hatAvailable", Build.sprite("hat available")).with("audioSource", t.gameObject.add<AudioSource>()).with("openSound", Build.clip("open"))
                .with("closeSound", Build.clip("close")).with("animateInSound", Build.clip("animate in")).with("finger", finger.add<Fade>())
                .with("arrows", Build.ui("Arrows", t).add<IndicatorArrows>());
            // Each level button gets its own new event objects, so listeners added on one level do
            // not reach another.
            button.onOpen = new LevelButtonEvent();
            button.onEnter = new LevelButtonEvent();
            button.onHatUpgrade = new LevelButtonEvent();
            // Clicking the enter button calls selectLevel on the level button, not on
            // LevelEnterButton.
            EngineHost.wire(enter.button.onClick, button, "selectLevel");
        }

        /// Hidden until a chest unlocks a piece bundle; its button closes it.
        static LevelSelectPiecesUnlockedScreen piecesUnlocked(Transform canvas) {
            var screen = Build.ui("PiecesUnlockedScreen", canvas).add<LevelSelectPiecesUnlockedScreen>();
            screen.with("titleLabel", Build.text("PiecesTitle", screen.transform)).with("subtitleLabel", Build.text("PiecesSubtitle", screen.transform));
            // Three numbered slots, each a Pop container holding a RawImage, passed as container1
            // and image1 through container3 and image3.
            for (int i = 1; i <= 3; i++) {
                var container = Build.ui("Container" + i, screen.transform).add<Pop>();
                screen.with("container" + i, container).with("image" + i, Build.ui("Image" + i, container.transform).add<RawImage>());
            }
            // The close button calls SetActive(false) on the screen object itself, so no script
            // method is needed to close it.
            Build.button("PiecesClose", screen.transform, screen.gameObject, "SetActive", false);
            // Hidden only after all its children exist, so the whole screen starts inactive.
            hidden(screen.gameObject);
            return screen;
        }

        /// A chest on the island, in front of the camera when the rig is over the island.
        static void chest(CampaignWorld island) {
            var chest = Build.obj("Chest" + island.world.id, island.transform, typeof(BoxCollider), typeof(AudioSource)).add<LevelSelectChest>();
            // Ten units along the island's local z from its centre, which puts it ahead of the
            // camera looking down the z axis.
            chest.transform.localPosition = new Vector3(0, 0, 10);
            var closed = Build.obj("ClosedChest", chest.transform, typeof(MeshRenderer));
            closed.GetComponent<MeshRenderer>().sharedMaterial = Build.material("chest");
            var shake = closed.add<LevelSelectChestShake>();
            // The shake starts disabled, so the closed chest stays still until something enables
            // it.
            shake.enabled = false;
            chest.with("pulseEffect", Build.obj("Pulse", chest.transform).add<Pulse>()).with("greyify", closed.add<GreyifyAnimation>())
                .with("boxCollider", chest.GetComponent<BoxCollider>()).with("openGlow", Build.obj("OpenGlow", chest.transform))
                .with("openChest", Build.obj("OpenChest", chest.transform)).with("closedChest", closed).with("chestShake", shake)
                .with("particles", Build.obj("Particles", chest.transform).add<ParticleSystem>()).with("audioSource", chest.GetComponent<AudioSource>());
            chest.GetComponent<AudioSource>().clip = Build.clip("chest open", 3);
            // Without this the open sound would play as soon as the scene loads.
            chest.GetComponent<AudioSource>().playOnAwake = false;
        }

        /// The five trophies of the rocket world's worlds; the materials are shared with every world's trophy.
        static LevelSelectTrophies trophies(out Material[] materials) {
            // Made first so the five trophies below can be parented under it.
            var trophies = Build.obj("LevelSelectTrophies").add<LevelSelectTrophies>();
            materials = Array.ConvertAll(new[] { "gold", "silver", "bronze", "empty" }, Build.material);
            // The key depends on the material's name: "empty" becomes notCompletedMaterial, the
            // others e.g. goldMaterial, so this relies on each material being named after its
            // argument.
            foreach (Material m in materials) trophies.with(m.name == "empty" ? "notCompletedMaterial" : m.name + "Material", m);
            foreach (string name in new[] { "rainbowRailTrophy", "skyscraberTrophy", "treeTrophy", "siloTrophy", "harvestTrophy" }) {
                var trophy = Build.obj(name, trophies.transform, typeof(MeshRenderer)).add<FastSpin>();
                // Each trophy has a shine child that starts hidden.
                Build.obj(name + " shine", trophy.transform).SetActive(false);
                trophies.with(name, trophy);
            }
            return trophies;
        }

        static void creatures() {
            var dragon = Build.obj("Dragon", null, typeof(Animator), typeof(ParticleSystem)).add<Dragon>();
            var animator = dragon.GetComponent<Animator>();
            // The host registers each animation state under its trigger name, so the dragon's
            // "FIRE!" and "ROAR!" triggers each have a state to reach.
            EngineHost.animatorState(animator, "FIRE!", "Dragon Armature|FireBreath", 3);
            EngineHost.animatorState(animator, "ROAR!", "Dragon Armature|Roar", 3);
            dragon.with("animator", animator).with("fireBreath", dragon.GetComponent<ParticleSystem>());
            var breath = dragon.GetComponent<ParticleSystem>().main;
            // The main module is a handle on the particle system, so setting playOnAwake on this
            // local copy still stops the fire breath from starting at load.
            breath.playOnAwake = false;
            // Each sound gets its own child source, named after the part it fills and passed to
            // the dragon under that same name.
            foreach (string sound in new[] { "roarSound", "fireSound" }) {
                var source = Build.obj(sound, dragon.transform).add<AudioSource>();
                source.clip = Build.clip(sound, 2);
                source.playOnAwake = false;
                dragon.with(sound, source);
            }
            // The catapult is built the same way, with a single "Shoot" state on its animator.
            var catapult = Build.obj("Catapult", null, typeof(Animator)).add<Catapult>();
            EngineHost.animatorState(catapult.GetComponent<Animator>(), "Shoot", "Shoot", 2);
            catapult.with("animator", catapult.GetComponent<Animator>());
        }
    }
}
