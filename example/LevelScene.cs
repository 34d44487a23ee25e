// Host code: the level scenes ("world W-L" for each level of the world data), built as the scenes
// hold them: the level controller with its HUD, the camera under its rig, a closed track of track
// pieces with one switch, two trains, a car on a road crossing the switch's other branch, and two
// stations: one sends out red passengers (type 0) and takes in blue (1), the other the reverse.
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Example {
    /// <summary>
    /// Builds the track, vehicle, person and station prefabs once in register, then registers one
    /// scene builder per level in worlds.json that places copies of them. piece and addTrack turn a
    /// line of local points into a linked chain of TrackPoints with a connector at each end, and
    /// trainPrefab chains wagons made by wagon. levelController builds the controller and its HUD;
    /// each scene builder then sets the placed trains, cars and stations on it. EditorScene reuses
    /// piece, trainPrefab, wagon and levelController.
    /// </summary>
    public static class LevelScene {
        /// <summary>
        /// Used for wagon spacing, each Wagon's length and the sizes of its trigger and tap boxes.
        /// </summary>
        const float wagonLength = 3f;
        static readonly Material rail = Build.material("Rail");
        /// <summary>
        /// Created once when the class is first used and shared by every prefab. Index 0, grey, is
        /// the default for the person, the seats and the wagon trim, and indexes 1 to 4 are the
        /// Person's materials.
        /// </summary>
        static readonly Material[] colours = { Build.material("Variable grey"), Build.material("Variable red"), Build.material("Variable blue"), Build.material("Variable green"), Build.material("Variable yellow") };

        public static void register() {
            // 10 units along z with a midpoint, matching the 10-unit steps of the layout below.
            var straight = piece("Straight", new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(0, 0, 10));
            var corner = piece("Corner", arc());
            var trackSwitch = EngineHost.prefab("Switch", go => {
                piece("Branch A", go.transform, new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(0, 0, 10));
                // Both branches run from z 0 to 10; Branch B bulges 3 units toward local +x.
                var detour = piece("Branch B", go.transform, new Vector3(0, 0, 0), new Vector3(3, 0, 2.5f), new Vector3(3, 0, 7.5f), new Vector3(0, 0, 10));
                go.add<TrackSwitch>().with("setBranch", detour.GetComponent<TrackPiece>());
            });
            var road = piece("Road", new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(0, 0, 10), new Vector3(0, 0, 15.4f));
            var person = EngineHost.prefab("Person", go => {
                go.add<MeshFilter>().sharedMesh = Build.mesh("Person");
                go.add<MeshRenderer>().sharedMaterial = colours[0];
                go.add<BoxCollider>().enabled = false;
                go.add<Person>().with("materials", new[] { colours[1], colours[2], colours[3], colours[4] });
            });
            var explosion = EngineHost.prefab("Explosion", go => go.add<ParticleSystem>());
            var train = trainPrefab("Train", 3, person, explosion);
            var rival = trainPrefab("Rival", 2, person, explosion);
            // Both lookups find the locomotive, the only Train that trainPrefab makes.
            rival.GetComponentInChildren<Train>().competitorTrain = true;
            rival.GetComponentInChildren<Train>().userControl = false;
            // with returns the Station, so initialPassengers is set on it.
            var station = EngineHost.prefab("Station", go => go.add<Station>().with("personPrefab", person).initialPassengers = 4);
            var car = EngineHost.prefab("Car", go => wagon(go.transform, "Car body", typeof(Car), 0, person, explosion));

            foreach (JToken world in Game.worlds()) {
                // Levels are numbered from 1 within each world, in file order. id is declared
                // inside the loop, so each registered builder keeps its own id and level entry.
                int number = 1;
                foreach (JToken level in world["levels"]) {
                    var id = new LevelId(new WorldId((int)world["id"]), number++);
                    EngineHost.registerScene(id.sceneName(), () => {
                        var controller = levelController(id, (string)level["levelName"], (int)level["timeLimit"], (int)level["passengerTarget"]);
                        var rig = Build.obj("Camera Rig", null, typeof(DropIn3D));
                        // The rig stands at (10, 0, 5), the middle of the loop, which spans x 0 to
                        // 20 and z -5 to 15.
                        rig.transform.position = new Vector3(10, 0, 5);
                        var camera = Build.mainCamera(rig.transform);
                        camera.transform.localPosition = new Vector3(0, 35, -25);
                        camera.transform.localEulerAngles = new Vector3(55, 0, 0);
                        camera.gameObject.AddComponent<InputHandler>();
                        camera.gameObject.AddComponent<CameraHandler>();
                        camera.gameObject.AddComponent<Shake>();
                        var ground = Build.obj("Ground", null, typeof(MeshFilter), typeof(MeshRenderer));
                        ground.isStatic = true;
                        ground.GetComponent<MeshFilter>().sharedMesh = Build.mesh("Ground");
                        ground.GetComponent<MeshRenderer>().sharedMaterial = Build.material("Grass");
                        // Each position is a piece's start point and turn is its yaw in degrees;
                        // each piece ends where the next starts. The first corner runs from
                        // (0,0,10) to (5,0,15). The switch, turned 90 degrees, maps local +z to
                        // world +x and ends at (15,0,15). The last corner, at 270 degrees, ends
                        // back at the origin and closes the loop.
                        var layout = new (GameObject prefab, float x, float z, float turn)[] {
                            (straight, 0, 0, 0), (corner, 0, 10, 0), (trackSwitch, 5, 15, 90), (corner, 15, 15, 90),
                            (straight, 20, 10, 180), (corner, 20, 0, 180), (straight, 15, -5, 270), (corner, 5, -5, 270), (road, 10, 14.6f, 0) };
                        for (int i = 0; i < layout.Length; i++) {
                            place(layout[i].prefab, "Track " + (i + 1), new Vector3(layout[i].x, 0, layout[i].z), layout[i].turn);
                        }
                        // The player train starts on the first straight heading +z; the rival,
                        // turned 180 degrees, starts on the opposite straight heading -z.
                        var trains = new[] { placeTrain(train, "Train", new Vector3(0, 0, 4), 0), placeTrain(rival, "Rival", new Vector3(20, 0, 6), 180) };
                        // placeTrain returns the Car typed as a Train, so it is cast back.
                        var cars = new[] { (Car)placeTrain(car, "Car", new Vector3(10, 0, 25), 0) };
                        var red = place(station, "Station 1", new Vector3(-2.5f, 0, 5), 0).GetComponent<Station>();
                        red.type = 1;
                        red.generateType0 = true;
                        var blue = place(station, "Station 2", new Vector3(22.5f, 0, 5), 0).GetComponent<Station>();
                        blue.generateType1 = true;
                        // Replaces the empty arrays that levelController set with the placed
                        // objects.
                        controller.with("trains", trains).with("cars", cars).with("stations", new[] { red, blue });
                    });
                }
            }
        }

        static GameObject place(GameObject prefab, string name, Vector3 position, float turn) {
            // Only yaw is applied, and the object is renamed so it carries the given name rather
            // than the clone name Instantiate gives.
            var go = Object.Instantiate(prefab, position, Quaternion.Euler(0, turn, 0));
            go.name = name;
            return go;
        }

        static Train placeTrain(GameObject prefab, string name, Vector3 position, float turn) {
            // Returns the first Train under the copy, which for a train prefab is its locomotive.
            return place(prefab, name, position, turn).GetComponentInChildren<Train>();
        }

        /// <summary>
        /// Five points on a quarter circle of radius 5 centred at (5,0,0), from the origin heading
        /// +z to (5,0,5) heading +x. At i 2, a is pi/4 and the point is about (1.46, 0, 3.54).
        /// </summary>
        static Vector3[] arc() {
            var line = new Vector3[5];
            for (int i = 0; i < line.Length; i++) {
                float a = i * Mathf.PI / 8;
                line[i] = new Vector3(5 - 5 * Mathf.Cos(a), 0, 5 * Mathf.Sin(a));
            }
            return line;
        }

        /// <summary>
        /// A track piece prefab along a line (local, edge to edge): its points linked in order, the
        /// end points set in a little from the connectors at the edges, and a static rail mesh.
        /// </summary>
        public static GameObject piece(string name, params Vector3[] line) { return EngineHost.prefab(name, go => addTrack(go, line)); }
        /// <summary>
        /// Builds the track as a plain child of parent instead of as a separate prefab.
        /// </summary>
        public static GameObject piece(string name, Transform parent, params Vector3[] line) {
            var go = Build.obj(name, parent);
            addTrack(go, line);
            return go;
        }

        static void addTrack(GameObject go, Vector3[] line) {
            var trackPiece = go.add<TrackPiece>();
            TrackPoint last = null;
            for (int i = 0; i < line.Length; i++) {
                var point = Build.obj("Point " + i, go.transform).add<TrackPoint>();
                // End points move 0.05 toward their neighbour while middle points stay on the
                // line. For (0,0,0), (0,0,5), (0,0,10), the points sit at z 0.05, 5 and 9.95. line
                // needs at least two points, because the first point reads line[1].
                point.transform.localPosition = i == 0 ? Vector3.MoveTowards(line[0], line[1], 0.05f) : i == line.Length - 1 ? Vector3.MoveTowards(line[i], line[i - 1], 0.05f) : line[i];
                // Links each point both ways with the one before it, forming a chain from Point 0
                // to the last point.
                point.previous = last;
                if (last != null) last.next = point;
                last = point;
            }
            // Connectors sit exactly on the line's ends, just outside the moved end points.
            trackPiece.startConnector = connector(go, line[0]);
            trackPiece.endConnector = connector(go, line[line.Length - 1]);
            var rails = Build.obj("Rails", go.transform, typeof(MeshFilter), typeof(MeshRenderer));
            // Every piece's rails use the same unit-square mesh and the shared Rail material.
            rails.isStatic = true;
            rails.GetComponent<MeshFilter>().sharedMesh = Build.mesh("Rails");
            rails.GetComponent<MeshRenderer>().sharedMaterial = rail;
        }

        static TrackConnector connector(GameObject go, Vector3 at) {
            var connector = Build.obj("Connector", go.transform).add<TrackConnector>();
            connector.transform.localPosition = at;
            return connector;
        }

        /// <summary>
        /// A train prefab: the locomotive and its wagons one behind the other under one root, chained
        /// through Wagon.wagon, each with seats, a mesh with a box collider and a tap child (see wagon).
        /// </summary>
        public static GameObject trainPrefab(string name, int wagons, GameObject person, GameObject explosion) {
            return EngineHost.prefab(name, go => {
                Wagon previous = null;
                for (int i = 0; i < wagons; i++) {
                    Wagon w = wagon(go.transform, i == 0 ? "Locomotive" : "Wagon " + i, i == 0 ? typeof(Train) : typeof(Wagon), 2, person, explosion);
                    // Each wagon sits wagonLength behind the one before: z 0, -3 and -6 for three
                    // wagons. previous.wagon points to the wagon behind it.
                    w.transform.localPosition = new Vector3(0, 0, -i * wagonLength);
                    if (previous != null) previous.wagon = w;
                    previous = w;
                }
                // The brake light goes under the first child, the locomotive, and starts inactive;
                // wagons must be at least 1 for that child to exist.
                var light = Build.obj("Brake light", go.transform.GetChild(0));
                light.SetActive(false);
                go.GetComponentInChildren<Train>().brakeLights = new[] { light };
            });
        }

        public static Wagon wagon(Transform parent, string name, System.Type type, int seats, GameObject person, GameObject explosion) {
            var go = Build.obj(name, parent);
            // type must be Wagon or a subtype, because the result is cast to Wagon.
            var w = (Wagon)go.AddComponent(type);
            var trigger = go.add<BoxCollider>();
            trigger.isTrigger = true;
            // With length 3, the trigger spans z 0.2 to 2.8 and y 0 to 1.5, inside the wagon's
            // length.
            trigger.center = new Vector3(0, 0.75f, wagonLength / 2);
            trigger.size = new Vector3(1.4f, 1.5f, wagonLength - 0.4f);
            w.meshes = Build.obj("Meshes", go.transform);
            w.mesh = Build.obj("Skin", w.meshes.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            w.mesh.GetComponent<MeshFilter>().sharedMesh = Build.mesh("Wagon");
            w.mesh.GetComponent<MeshRenderer>().sharedMaterials = new[] { Build.material("Paint"), colours[0] };
            w.mesh.GetComponent<BoxCollider>().enabled = false;
            w.seats = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < seats; i++) {
                var seat = Build.obj("Seat " + i, go.transform, typeof(MeshRenderer));
                seat.GetComponent<MeshRenderer>().sharedMaterial = colours[0];
                w.seats.Add(seat);
            }
            w.length = wagonLength;
            w.personPrefab = person;
            w.explosionObject = explosion;
            w.collisionThrowouts = 1;
            w.brakeLights = new GameObject[0];
            w.brakeParticles = new ParticleSystem[0];
            // Seated wagons get all five colours; seatless ones, such as cars, get none.
            w.materials = seats > 0 ? colours : new Material[0];
            if (w is Car car) car.userControl = false;
            var tap = Build.obj("Tap", go.transform, typeof(WagonInteract));
            // The tap box is larger than the trigger: 3 by 3 by 3.5, spanning z -0.25 to 3.25, on
            // layer Interactable.
            tap.layer = LayerMask.NameToLayer("Interactable");
            var box = tap.add<BoxCollider>();
            box.center = new Vector3(0, 0.75f, wagonLength / 2);
            box.size = new Vector3(3, 3, wagonLength + 0.5f);
            return w;
        }

        /// <summary>
        /// The level controller with its HUD (GameCanvas, its texts, panels, buttons and
        /// AudioHandler) as a child, as the level scenes and the editor's prefab hold it.
        /// </summary>
        public static LevelController levelController(LevelId id, string name, int timeLimit, int passengerGoal) {
            var controller = Build.obj("LevelController").add<LevelController>();
            // Stations, trains and cars start as empty arrays; a level scene replaces them after
            // placing its objects.
            controller.with("levelId", id).with("levelName", name).with("timeLimit", timeLimit).with("passengerGoal", passengerGoal)
                .with("stations", new Station[0]).with("trains", new Train[0]).with("cars", new Car[0]);
            var hud = Build.canvas("HUD");
            // Parenting the HUD canvas to the controller makes it part of the controller's
            // hierarchy.
            hud.transform.SetParent(controller.transform, false);
            hud.gameObject.AddComponent<CanvasGroup>();
            hud.gameObject.AddComponent<Fade>();
            var canvas = hud.gameObject.AddComponent<GameCanvas>();
            var audio = Build.obj("Audio", controller.transform).add<AudioHandler>();
            var music = Build.obj("Music", audio.transform).add<AudioSource>();
            // Tagged "Music" like the editor's music source.
            music.gameObject.tag = "Music";
            audio.with("music", music).with("ambience", Build.obj("Ambience", audio.transform).add<AudioSource>())
                .with("effects", Build.obj("Effects", audio.transform).add<AudioSource>())
                .with("winClip", Build.clip("Win")).with("gameOverClip", Build.clip("Game over"));
            canvas.audioHandler = audio;
            controller.with("ui", canvas);
            Transform t = hud.transform;
            foreach (string text in new[] { "levelName", "timeLeft", "passengers", "coinsGained", "totalCoins" }) {
                // The object name capitalises the first letter and the field name adds Text: for
                // example, timeLeft becomes object TimeLeft and field timeLeftText.
                var label = Build.text(char.ToUpper(text[0]) + text.Substring(1), t);
                label.gameObject.AddComponent<Pop>();
                canvas.with(text + "Text", label);
            }
            canvas.with("pauseButton", Build.button("Pause", t));
            Build.button("Win", t).gameObject.AddComponent<WinButton>();
            foreach (string panel in new[] { "intro", "pause", "gameOver", "win", "menu" }) {
                // gameOver becomes the object "GameOver panel" in field gameOverPanel. menu is the
                // exception: object "Menu" in field menu. Each panel starts inactive.
                var go = Build.ui(char.ToUpper(panel[0]) + panel.Substring(1) + (panel == "menu" ? "" : " panel"), t);
                go.SetActive(false);
                canvas.with(panel == "menu" ? panel : panel + "Panel", go);
            }
            // These children go under panels read back through get, so the panel fields must
            // already be set, as the loop above does.
            canvas.with("introText", Build.text("IntroText", canvas.get("introPanel").transform))
                .with("continueButton", Build.button("Continue", canvas.get("pausePanel").transform))
                .with("gameOverText", Build.text("GameOverText", canvas.get("gameOverPanel").transform))
                .with("ratingText", Build.text("Rating", canvas.get("winPanel").transform))
                .with("hatImage", Build.image("Hat", canvas.get("winPanel").transform))
                .with("retryButton", Build.button("Retry", canvas.get("menu").transform))
                .with("returnButton", Build.button("Return", canvas.get("menu").transform));
            return controller;
        }

        /// <summary>
        /// Reads a GameCanvas field through EngineHost.get and casts it to GameObject.
        /// </summary>
        static GameObject get(this GameCanvas canvas, string field) { return (GameObject)EngineHost.get(canvas, field); }
    }
}
