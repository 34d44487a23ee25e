// Stand-in for the Facepunch.Steamworks client library: cloud files, achievements and stats are
// kept in a folder on this machine (STEAM_STANDIN_DIR, default ~/.steam-standin/<appId>), so they
// outlive the program. No Steam client is involved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Facepunch.Steamworks {
    /// <summary>
    /// Each accessor reads or rewrites its file on every call, so values last between runs; Dispose
    /// does nothing here, while the library's client shuts Steam down when disposed.
    /// </summary>
    public class Client : IDisposable {
        public RemoteStorage RemoteStorage { get; private set; }
        public Achievements Achievements { get; private set; }
        public Stats Stats { get; private set; }
        public DirectoryInfo InstallFolder { get; private set; }

        public Client(uint appId) {
            string root = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
            if (string.IsNullOrEmpty(root)) {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".steam-standin", appId.ToString());
            }
            var folder = Directory.CreateDirectory(root);
            RemoteStorage = new RemoteStorage(folder.CreateSubdirectory("remote"));
            Achievements = new Achievements(Path.Combine(folder.FullName, "achievements.txt"));
            Stats = new Stats(Path.Combine(folder.FullName, "stats.txt"));
            InstallFolder = folder.CreateSubdirectory("install");
        }

        public void Dispose() { }
    }

    public class RemoteStorage {
        readonly DirectoryInfo folder;
        internal RemoteStorage(DirectoryInfo folder) { this.folder = folder; }
        public byte[] ReadBytes(string name) {
            string path = Path.Combine(folder.FullName, name);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
        public bool WriteBytes(string name, byte[] bytes) {
            try {
                File.WriteAllBytes(Path.Combine(folder.FullName, name), bytes);
                return true;
            } catch (IOException) {
                return false;
            }
        }
    }

    /// Unlocked achievement ids, one a line.
    public class Achievements {
        readonly string path;
        internal Achievements(string path) { this.path = path; }
        public IEnumerable<string> Unlocked { get { return File.Exists(path) ? File.ReadAllLines(path) : new string[0]; } }
        /// <summary>
        /// apply is ignored and true is always returned, whereas the library uses apply to store
        /// the stats at once.
        /// </summary>
        public bool Trigger(string id, bool apply = true) {
            if (!Unlocked.Contains(id)) File.AppendAllLines(path, new[] { id });
            return true;
        }
    }

    /// Integer stats as name=value lines.
    public class Stats {
        readonly string path;
        internal Stats(string path) { this.path = path; }
        Dictionary<string, int> read() {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }
        public int GetInt(string name) { return read().TryGetValue(name, out int v) ? v : 0; }
        public bool Set(string name, int value) {
            var all = read();
            all[name] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
            return true;
        }
        public bool Add(string name, int amount = 1) { return Set(name, GetInt(name) + amount); }
    }
}
