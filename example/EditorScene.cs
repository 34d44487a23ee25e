// Host code: the "Level editor" scene, its Pieces (prefabs built in code, registered through
// Resources under "Pieces/") and its two themes (under "Bundles/", unlocked by the grasslands and
// winter chests).
using System;
using UnityEngine;
using UnityEngine.UI;
using LevelEditor;

namespace Example {
    /// <summary>
    /// Builds the level editor. register makes the two theme bundles and every Piece asset with its
    /// prefab, registers them as resources, and registers build for the "Level editor" scene. Piece
    /// prefabs come from solid, which gives them a pick box, and from LevelScene's track and
    /// vehicle helpers. Vehicles also get a copy stripped by model as their editor substitute.
    /// build creates the camera, the editor plane, the placement tools, the UI, the station panel,
    /// input, audio, particles, the controller and the hotkeys, and links them by setting their
    /// serialized fields.
    /// </summary>
    public static class EditorScene {
        /// <summary>
        /// Set by register and read by build for the theme buttons and the Themes object, so
        /// register must run first.
        /// </summary>
        static PieceBundle[] bundles;

        public static void register() {
            // Index 0 is the classic theme tied to the grasslands world and index 1 the winter
            // theme; the pieces are split between them at the end of register.
            bundles = new[] { bundle("classic", WorldId.grasslandsWorld), bundle("winter", WorldId.winterWorld) };
            // Three points 2 units apart along z, from -2 to 2, so the line spans the 4-unit
            // length of the pick boxes it is used with.
            var straight = new[] { new Vector3(0, 0, -2), Vector3.zero, new Vector3(0, 0, 2) };
            piece("track", PieceType.track, solid("Straight track", new Vector3(1, 0.2f, 4), go => {
                rails(go, "Rails", straight);
                // The blocker on layer EditorBlocking is 0.8 by 3.8, a little inside the 1 by 4
                // pick box, and becomes the StraightTrack's track collider.
                var blocker = box(go.transform, "Blocker", "EditorBlocking", new Vector3(0.8f, 0.2f, 3.8f));
                go.add<StraightTrack>().trackCollider = blocker;
            }), symmetrical: true);
            piece("switch", PieceType.trackSwitch, solid("Switch", new Vector3(2, 0.2f, 4), go => {
                rails(go, "Branch A", straight);
                // Branch B shares Branch A's start and ends 1 unit to the side at z 2; the
                // TrackSwitch's set branch is Branch B's TrackPiece.
                var turn = rails(go, "Branch B", new Vector3(0, 0, -2), new Vector3(0.5f, 0, 0), new Vector3(1, 0, 2));
                go.add<TrackSwitch>().with("setBranch", turn.GetComponent<TrackPiece>());
                go.add<EditorSwitchPiece>();
            }));
            piece("road", PieceType.road, solid("Road", new Vector3(1, 0.2f, 4), go => rails(go, "Lane", straight)), symmetrical: true);
            piece("crossing", PieceType.road, solid("Crossing", new Vector3(4, 0.2f, 4), go => {
                // The lane runs across x from -2 to 2, and the rails run along z with only their
                // two end points, so the two cross at the centre.
                rails(go, "Lane", new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
                // Each TrackConnector under the crossing's rails gets a StraightTrackConnector on
                // its object; addTrack makes two, one per end.
                foreach (var end in rails(go, "Rails", straight[0], straight[2]).GetComponentsInChildren<TrackConnector>()) end.gameObject.add<StraightTrackConnector>();
                // This component type is looked up by name in the assembly that holds
                // EditorSwitchPiece instead of being named in code.
                go.AddComponent(typeof(EditorSwitchPiece).Assembly.GetType("LevelEditor.EditorRoadCrossingPiece"));
            }), symmetrical: true);
            piece("tree", PieceType.decoration, solid("Tree", new Vector3(0.5f, 1, 0.5f)), symmetrical: true);
            var person = EngineHost.prefab("Person", go => {
                go.add<MeshRenderer>();
                go.add<BoxCollider>().enabled = false;
                // The colour names become materials such as "Variable red", which the Person keeps
                // in red, blue, green, yellow order.
                go.add<Person>().with("materials", Array.ConvertAll(new[] { "red", "blue", "green", "yellow" }, c => Build.material("Variable " + c)));
            });
            var explosion = particles("Explosion");
            piece("station", PieceType.station, solid("Station", new Vector3(1, 0.5f, 1), go => go.add<Station>().with("personPrefab", person)));
            // This is a factory rather than one prefab because model strips components from the
            // object it is given. The substitute therefore needs its own copy, so the placed
            // prefab keeps its scripts.
            Func<GameObject> train = () => EngineHost.prefab("Train", go => {
                LevelScene.trainPrefab("Engine and wagon", 2, person, explosion).transform.SetParent(go.transform, false);
                foreach (Wagon w in go.GetComponentsInChildren<Wagon>()) pick(w);
            });
            Func<GameObject> car = () => EngineHost.prefab("Car", go => pick(LevelScene.wagon(go.transform, "Car body", typeof(Car), 0, person, explosion)));
            piece("train", PieceType.train, train(), substitute: model(train()));
            piece("car", PieceType.car, car(), substitute: model(car()));
            // The classic theme gets every piece that is not a decoration and the winter theme
            // gets the decorations, so each piece in Pieces.pieces lands in exactly one theme.
            bundles[0].pieces = Array.FindAll(Pieces.pieces, p => p.type != PieceType.decoration);
            bundles[1].pieces = Array.FindAll(Pieces.pieces, p => p.type == PieceType.decoration);
            EngineHost.registerScene("Level editor", build);
        }

        /// A theme, unlocked by the world's chest.
        static PieceBundle bundle(string id, WorldId world) {
            var b = ScriptableObject.CreateInstance<PieceBundle>();
            // Name and id are the same string, which also prefixes the sprite and music names; for
            // example, "winter" gives "winter selected" and "winter music".
            b.name = b.id = id;
            b.world = world;
            b.sprite = Build.sprite(id);
            b.selectedIslandSprite = Build.sprite(id + " selected");
            b.deselectedIslandSprite = Build.sprite(id + " deselected");
            b.music = Build.clip(id + " music", 60);
            EngineHost.registerResource("Bundles/" + id, b);
            return b;
        }

        /// <summary>
        /// symmetrical defaults to false and substitute to null; only the train and the car pass a
        /// substitute.
        /// </summary>
        static void piece(string name, PieceType type, GameObject prefab, bool symmetrical = false, GameObject substitute = null) {
            var p = ScriptableObject.CreateInstance<Piece>();
            p.editorSubstitute = substitute;
            p.name = name;
            p.type = type;
            p.prefab = prefab;
            p.symmetrical = symmetrical;
            p.picture = new Texture2D(1, 1) { name = name };
            EngineHost.registerResource("Pieces/" + name, p);
        }

        /// <summary>
        /// Raising the centre by half the height puts the box's bottom at its object's origin. For
        /// example, a height of 0.2 gives centre y 0.1 and a span from 0 to 0.2.
        /// </summary>
        static BoxCollider box(Transform parent, string name, string layer, Vector3 size) {
            var go = Build.obj(name, parent);
            go.layer = LayerMask.NameToLayer(layer);
            var box = go.add<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0, size.y / 2, 0);
            return box;
        }

        /// A prefab with the box (on layer PieceInstance) the editor's mouse hits.
        static GameObject solid(string name, Vector3 size, Action<GameObject> build = null) {
            return EngineHost.prefab(name, go => {
                // The pick box is added before the build action runs, so it is the prefab's first
                // child. Its object is named "Pick", which model checks for.
                box(go.transform, "Pick", "PieceInstance", size);
                build?.Invoke(go);
            });
        }

        /// <summary>
        /// This overwrites the centre that box set on the wagon's origin. At half the length, the
        /// box covers the wagon from its origin forward, z 0 to 3 for a 3-unit wagon.
        /// </summary>
        static void pick(Wagon wagon) { box(wagon.transform, "Pick", "PieceInstance", new Vector3(1, 1, wagon.length)).center = new Vector3(0, 0.5f, wagon.length / 2); }

        /// A vehicle's look in the editor: its objects without their scripts and triggers, so
        /// placed vehicles neither run nor crash.
        static GameObject model(GameObject vehicle) {
            // Removes every MonoBehaviour and every Collider whose object is not named "Pick",
            // since && binds before ||. Transforms, mesh filters and renderers remain. The
            // component array is gathered before anything is destroyed.
            foreach (var c in vehicle.GetComponentsInChildren<Component>()) {
                if (c is MonoBehaviour || c is Collider && c.name != "Pick") UnityEngine.Object.DestroyImmediate(c);
            }
            return vehicle;
        }

        /// A track piece (points, connectors, rails) along the line, under the piece.
        static GameObject rails(GameObject piece, string name, params Vector3[] line) { return LevelScene.piece(name, piece.transform, line); }

        static GameObject particles(string name) {
            return EngineHost.prefab(name, go => {
                var main = go.add<ParticleSystem>().main;
                // MainModule is a struct whose setters write through to the particle system, so
                // setting it through a local copy works.
                main.duration = 0.5f;
            });
        }

        static void build() {
            var rig = Build.obj("Camera rig");
            // The rig sits 20 units up, and the camera, pitched 90 degrees, looks straight down.
            rig.transform.position = new Vector3(0, 20, 0);
            var camera = Build.mainCamera(rig.transform);
            camera.transform.localEulerAngles = new Vector3(90, 0, 0);
            var inputHandler = camera.gameObject.add<InputHandler>();
            var cameraHandler = camera.gameObject.add<CameraHandler>();
            var outlineEffect = camera.gameObject.add<OutlineEffect>();
            var underCursor = camera.gameObject.add<OutlineObjectUnderCursor>().with("outlineEffect", outlineEffect);

            var plane = Build.obj("Editor plane", null, typeof(BoxCollider));
            plane.layer = LayerMask.NameToLayer("EditorPlane");
            // A 200 by 200 collider, 0.1 thick and centred 0.05 below zero, so its top face lies
            // at y 0.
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
            foreach (Piece p in Pieces.pieces) Build.button(p.name + "Button", bar, ui, "selectPiece", p);
            Build.button("Flip", bar, ui, "flipPiece");
            Build.button("Delete", bar, ui, "deleteButtonPressed");
            Build.button("New", bar, ui, "newButtonPressed");
            Build.button("Save", bar, ui, "saveButtonPressed");
            Build.button("Play", canvas, ui, "playButtonPressed");
            // Makes an input field under the build bar whose end-of-edit event calls the named
            // method on LevelEditorUI; the name, time limit, passenger target and load fields use
            // it.
            InputField field(string name, string method) {
                var f = Build.ui(name, bar).add<InputField>();
                EngineHost.wire(f.onEndEdit, ui, method);
                return f;
            }
            var themeButtons = Array.ConvertAll(bundles, b => {
                var button = Build.button(b.id + "Theme", bar, ui, "selectTheme", b);
                var overlay = Build.image("Locked", button.transform);
                // The Locked overlay with its Chest image starts hidden. The ThemeButtonUI gets
                // references to it and to the button's own Image.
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
            // Fills stationButton1 to stationButton4 and passengerButton1 to passengerButton4 with
            // buttons on the panel.
            for (int i = 1; i <= 4; i++) {
                stationEdit.with("stationButton" + i, Build.button("StationColour" + i, panel.transform));
                stationEdit.with("passengerButton" + i, Build.button("PassengerColour" + i, panel.transform));
            }
            panel.SetActive(false);

            var inputObject = Build.obj("Editor input");
            var input = inputObject.add<EditorInput>();
            // EditorOutline, InteractionManager, EditorMouse and EditorCursor are not added here.
            // They are fetched from the input object after EditorInput is added, so they must be
            // on it by then.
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
            field("Load", "loadLevel");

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
            music.gameObject.tag = "Music";
            // with returns the EditorMusic, so musicClips can be set at the end of the chain, here
            // to two 90-second clips.
            music.with("editor", editor).with("audioSource", music.GetComponent<AudioSource>()).musicClips = new[] { Build.clip("editor tune 1", 90), Build.clip("editor tune 2", 90) };

            var tips = Build.ui("Tips", canvas).add<EditorTipsOverlay>();
            tips.gameObject.add<Fade>().DisableOnFadeOut = true;
            Build.button("TipsClose", tips.transform, tips, "clicked");
            tips.gameObject.SetActive(false);
            var keys = Build.obj("Hotkeys");
            // Each hotkey is a separate Hotkey component on one object; only the N hotkey also
            // needs Ctrl.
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
            // A fresh UnityEvent is assigned before wiring, so the listener goes on an event owned
            // by this Hotkey.
            h.action = new UnityEngine.Events.UnityEvent();
            EngineHost.wire(h.action, target, method);
            return h;
        }

        /// The LevelController prefab the editor plays its level with, with its HUD and audio.
        static LevelController levelControlPrefab() {
            // controller is set inside the prefab's build action, so the assignment after the call
            // relies on that action having run by the time prefab returns.
            LevelController controller = null;
            EngineHost.prefab("Level controller", go => {
                controller = LevelScene.levelController(default(LevelId), "", 0, 0);
                // The HUD's return button is found through GameCanvas's returnButton field, with
                // inactive children included. A WorldBackButtonIcon, looked up by name, is then
                // added to it with a sprite.
                var back = ((Button)EngineHost.get(controller.GetComponentInChildren<GameCanvas>(true), "returnButton")).gameObject;
                EngineHost.set(back.AddComponent(typeof(Piece).Assembly.GetType("LevelEditor.WorldBackButtonIcon")), "backToWorldBrowserSprite", Build.sprite("World browser"));
            });
            controller.levelEditorMode = true;
            return controller;
        }
    }
}
