// Stand-in for UnityEngine.PlayerPrefs (headless engine stand-in): in-memory only, nothing is written to disk.
using System.Collections.Generic;

namespace UnityEngine;
public static class PlayerPrefs {
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public static void SetInt(string key, int value) => values[key] = value;
    // A key stored with a different type reads back as the default, like Unity.
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void Save() { }
}
