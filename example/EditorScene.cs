// Host code: the "Level editor" scene, its Pieces (prefabs built in code, registered through
// Resources under "Pieces/") and its two themes (under "Bundles/").
using System;
using UnityEngine;
using UnityEngine.UI;
using LevelEditor;

namespace Example {
    public static class EditorScene {
        static PieceBundle[] bundles;

        public static void register() {
            bundles = new[] { bundle("classic"), bundle("winter") };
            piece("station", PieceType.station, solid("Station", new Vector3(1, 0.5f, 1), typeof(Station)));
            piece("tree", PieceType.decoration, solid("Tree", new Vector3(0.5f, 1, 0.5f)), symmetrical: true);
            EngineHost.registerScene("Level editor", build);
        }

        static PieceBundle bundle(string id) {
            var b = ScriptableObject.CreateInstance<PieceBundle>();
            b.name = b.id = id;
            b.sprite = Build.sprite(id);
            b.selectedIslandSprite = Build.sprite(id + " selected");
            b.deselectedIslandSprite = Build.sprite(id + " deselected");
            b.music = Build.clip(id + " music", 60);
            EngineHost.registerResource("Bundles/" + id, b);
            return b;
        }

        static Piece piece(string name, PieceType type, GameObject prefab, bool symmetrical = false) {
            var p = ScriptableObject.CreateInstance<Piece>();
            p.name = name;
            p.type = type;
            p.prefab = prefab;
            p.symmetrical = symmetrical;
            EngineHost.registerResource("Pieces/" + name, p);
            return p;
        }

        static int layer(string name) { return LayerMask.NameToLayer(name); }

        /// A prefab whose box collider (on layer PieceInstance) is what the editor's mouse hits.
        static GameObject solid(string name, Vector3 size, params Type[] components) {
            return EngineHost.prefab(name, go => {
                go.layer = layer("PieceInstance");
                var box = go.add<BoxCollider>();
                box.size = size;
                box.center = new Vector3(0, size.y / 2, 0);
                foreach (Type t in components) go.AddComponent(t);
            });
        }

        static GameObject particles(string name) {
            return EngineHost.prefab(name, go => {
                var main = go.add<ParticleSystem>().main;
                main.duration = 0.5f;
            });
        }

        static void build() {
            var rig = Build.obj("Camera rig");
            rig.transform.position = new Vector3(0, 20, 0);
            var camera = Build.mainCamera(rig.transform);
            camera.transform.localEulerAngles = new Vector3(90, 0, 0);
            var inputHandler = camera.gameObject.add<InputHandler>();
            var cameraHandler = camera.gameObject.add<CameraHandler>();
            var outlineEffect = camera.gameObject.add<OutlineEffect>();
            var underCursor = camera.gameObject.add<OutlineObjectUnderCursor>().with("outlineEffect", outlineEffect);

            var plane = Build.obj("Editor plane", null, typeof(BoxCollider));
            plane.layer = layer("EditorPlane");
            plane.GetComponent<BoxCollider>().size = new Vector3(200, 0.1f, 200);
            plane.GetComponent<BoxCollider>().center = new Vector3(0, -0.05f, 0);

            var tracks = Build.obj("Tracks manager").add<EditorTracksManager>();
            var placement = Build.obj("Placement");
            var trainPlacement = placement.add<TrainPlacement>().with("tracksManager", tracks);
            var trackPlacement = placement.add<TrackPlacement>().with("tracksManager", tracks);
            var carPlacement = placement.add<CarPlacement>().with("tracksManager", tracks);
            placement.add<TrainModelConnector>().with("tracksManager", tracks);

            var canvas = Build.canvas().transform;
            var ui = Build.ui("LevelEditorUI", canvas).add<LevelEditorUI>();
            var bar = Build.ui("Build bar", canvas).transform;
            foreach (Piece p in Pieces.pieces) Build.button(p.name + " button", bar, ui, "selectPiece", p);
            Build.button("Flip", bar, ui, "flipPiece");
            Build.button("Delete", bar, ui, "deleteButtonPressed");
            Build.button("New", bar, ui, "newButtonPressed");
            Build.button("Play", canvas, ui, "playButtonPressed");
            InputField field(string name, string method) {
                var f = Build.ui(name, bar).add<InputField>();
                EngineHost.wire(f.onEndEdit, ui, method);
                return f;
            }
            var themeButtons = Array.ConvertAll(bundles, b => {
                var button = Build.button(b.id + " theme", bar, ui, "selectTheme", b);
                var overlay = Build.image("Locked", button.transform);
                overlay.gameObject.SetActive(false);
                return button.gameObject.add<ThemeButtonUI>().with("_theme", b).with("_button", button).with("img", button.GetComponent<Image>())
                    .with("lockedOverlay", overlay).with("lockedChest", Build.image("Chest", overlay.transform));
            });

            var panel = Build.ui("Station panel", canvas);
            var darken = Build.ui("Darken", canvas).add<Fade>();
            darken.DisableOnFadeOut = true;
            darken.gameObject.SetActive(false);
            var stationEdit = panel.add<StationEditUI>().with("darken", darken);
            panel.add<Pop>();
            for (int i = 1; i <= 4; i++) {
                stationEdit.with("stationButton" + i, Build.button("Station colour " + i, panel.transform));
                stationEdit.with("passengerButton" + i, Build.button("Passenger colour " + i, panel.transform));
            }
            panel.SetActive(false);

            var inputObject = Build.obj("Editor input");
            var input = inputObject.add<EditorInput>();
            var outline = inputObject.GetComponent<EditorOutline>().with("outlineEffect", outlineEffect)
                .with("interactionOutlineColor", Color.white).with("deleteOutlineColor", Color.red);
            input.with("interactionManager", inputObject.GetComponent<InteractionManager>().with("stationEditUI", stationEdit))
                .with("outline", outline)
                .with("mouse", inputObject.GetComponent<EditorMouse>().with("camera", camera))
                .with("cursor", inputObject.GetComponent<EditorCursor>().with("outline", outline).with("bulldozerPrefab", EngineHost.prefab("Bulldozer")))
                .with("trainPlacement", trainPlacement).with("trackPlacement", trackPlacement).with("carPlacement", carPlacement)
                .with("inputHandler", inputHandler);
            ui.with("editModeObjects", new[] { bar.gameObject, inputObject }).with("themeButtons", themeButtons)
                .with("nameField", field("Level name", "setLevelName")).with("timeLimitField", field("Time limit", "setTimeLimit"))
                .with("passengerTargetField", field("Passenger target", "setPassengerTarget"));

            var audio = Build.obj("Editor audio", null, typeof(AudioSource)).add<EditorAudio>();
            audio.with("audioSource", audio.GetComponent<AudioSource>()).with("buildSound", Build.clip("build")).with("demolishSound", Build.clip("demolish"));
            var editorParticles = Build.obj("Editor particles").add<EditorParticles>()
                .with("buildParticlesPrefab", particles("Build particles")).with("demolishParticlesPrefab", particles("Demolish particles"));
            var editor = Build.obj("Editor").add<EditorController>();
            editor.with("levelControlPrefab", levelControlPrefab()).with("editorUI", ui).with("input", input).with("tracksManager", tracks)
                .with("editorAudio", audio).with("editorParticles", editorParticles).with("autoSave", editor.gameObject.add<AutoSave>())
                .with("inputHandler", inputHandler).with("outlineUnderCursor", underCursor).with("cameraHandler", cameraHandler);
            Build.obj("Themes").add<Themes>().with("bundles", bundles);
            var music = Build.obj("Editor music", null, typeof(AudioSource)).add<EditorMusic>();
            music.with("editor", editor).with("audioSource", music.GetComponent<AudioSource>()).musicClips = new[] { Build.clip("editor tune 1", 90), Build.clip("editor tune 2", 90) };

            var tips = Build.ui("Tips", canvas).add<EditorTipsOverlay>();
            tips.gameObject.add<Fade>().DisableOnFadeOut = true;
            Build.button("Tips close", tips.transform, tips, "clicked");
            var keys = Build.obj("Hotkeys");
            hotkey(keys, KeyCode.Escape, ui, "deselectPiece");
            hotkey(keys, KeyCode.F, ui, "flipPiece");
            hotkey(keys, KeyCode.Delete, ui, "deleteButtonPressed");
            hotkey(keys, KeyCode.N, ui, "newButtonPressed").ctrl = true;
            var help = keys.add<EnableOnKey>();
            help.key = KeyCode.F1;
            help.target = tips.gameObject;
        }

        static Hotkey hotkey(GameObject go, KeyCode key, UnityEngine.Object target, string method) {
            var h = go.add<Hotkey>();
            h.key = key;
            h.action = new UnityEngine.Events.UnityEvent();
            EngineHost.wire(h.action, target, method);
            return h;
        }

        /// The LevelController the editor plays its level with, with its HUD and audio.
        static LevelController levelControlPrefab() {
            return EngineHost.prefab("Level controller", go => {
                var canvas = Build.obj("Game canvas", go.transform, typeof(GameCanvas), typeof(AudioHandler));
                canvas.GetComponent<GameCanvas>().audioHandler = canvas.GetComponent<AudioHandler>();
                go.add<LevelController>().with("ui", canvas.GetComponent<GameCanvas>()).levelEditorMode = true;
                go.SetActive(false);
            }).GetComponent<LevelController>();
        }
    }
}
