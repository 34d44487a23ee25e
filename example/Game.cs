// Host code: what the engine's player loads for this game — the Data prefab, the Resources the
// scripts ask for, and a builder for each scene name the code loads.
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Example {
    /// <summary>
    /// Registers what the scenes load. It registers the Data prefab first, then, for each world in
    /// worlds.json, a music clip, an ambience clip and a HatTheme under the names that world's
    /// entry gives, and finally each scene's register. worlds reads and parses the file again on
    /// every call, and start loads the "Wait" scene.
    /// </summary>
    public static class Game {
        public static void setup() {
            EngineHost.registerResource("Data", dataPrefab());
            foreach (JToken world in worlds()) {
                // The name read from the entry serves as both the resource path and the asset's
                // name; both clips are 60 seconds long.
                EngineHost.registerResource((string)world["musicName"], Build.clip((string)world["musicName"], 60));
                EngineHost.registerResource((string)world["ambienceName"], Build.clip((string)world["ambienceName"], 60));
                EngineHost.registerResource((string)world["hatsName"], hatTheme((string)world["hatsName"]));
            }
            StartScenes.register();
            WorldScene.register();
            LevelSelectScene.register();
            LevelScene.register();
            EditorScene.register();
        }

        /// The worlds listed in Resources/worlds.json.
        public static JToken worlds() { return JObject.Parse(File.ReadAllText(Path.Combine(EngineHost.resourcesFolder, "worlds.json")))["worlds"]; }

        /// The game starts at the wait screen.
        public static void start() { EngineHost.loadScene("Wait"); }

        static GameObject dataPrefab() {
            return EngineHost.prefab("Data", go => {
                var data = go.AddComponent<Data>();
                data.worldController = go.AddComponent<WorldController>();
                data.trainsController = go.AddComponent<TrainsController>();
                // Three trains, each set only by id.
                data.trainsController.trains = new[] { new TrainInfo { id = "steam" }, new TrainInfo { id = "diesel" }, new TrainInfo { id = "bullet" } };
                data.postProcessingProfile = ScriptableObject.CreateInstance<PostProcessingProfile>();
            });
        }

        static HatTheme hatTheme(string name) {
            var theme = ScriptableObject.CreateInstance<HatTheme>();
            theme.name = name;
            string[] ratings = { "oneStar", "twoStars", "threeStars" };
            // Sets six fields, from oneStarHat and oneStarSound to threeStarsHat and
            // threeStarsSound, each asset named after the theme and the rating.
            foreach (string r in ratings) {
                theme.with(r + "Hat", Build.sprite(name + " " + r));
                theme.with(r + "Sound", Build.clip(name + " " + r));
            }
            return theme;
        }
    }
}
