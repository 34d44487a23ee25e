using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the game afresh through the host, with its own Steam stand-in folder.
public abstract class GameTest : IDisposable {
    protected readonly string steamFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest() {
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", steamFolder);
        EngineHost.reset();
        EngineHost.output = null;
        // IO keeps the first Steam folder's levels folder; each test has its own.
        typeof(LevelEditor.IO).GetField("_folderPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Wagon.crashParent = null; // a new process starts without the editor's crash container
        Example.Game.setup();
    }

    /// The game quits and starts again on the same Steam folder.
    protected void restart() {
        EngineHost.reset();
        Example.Game.setup();
    }

    protected static Data data { get { return Data.data(); } }

    protected void loadAndRun(string scene, int frames = 2) {
        EngineHost.loadScene(scene);
        EngineHost.frames(frames);
    }

    /// Opens the grasslands chest, the first a new player can open: it unlocks the editor.
    protected void openGrasslandsChest() {
        loadAndRun("Level select");
        EngineHost.click("Chest4");
        EngineHost.seconds(3.6f);
    }

    public void Dispose() {
        EngineHost.reset();
        if (Directory.Exists(steamFolder)) Directory.Delete(steamFolder, true);
    }
}
