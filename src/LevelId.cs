/*
 * Identifies a level by world and level number, written as "world-level" and optionally prefixed
 * with "world " as in scene names. Equality compares both fields, and the hash sums their hashes
 * so equal ids hash alike.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelId {
	public WorldId world;
	public int level;

	public LevelId(WorldId world, int level) {
		this.world = world;
		this.level = level;
	}

	/// <summary>
	/// Accepts "3-7" or "world 3-7", both giving world 3, level 7.
	/// </summary>
	public LevelId(string str) {
		if (str.StartsWith("world ")) {
			str = str.Substring("world ".Length);
		}

		string[] split = str.Split('-');
		if (split.Length != 2) {
			Debug.Log("Invalid level string: `"+str+"`");
		}
		world = new WorldId(int.Parse(split[0]));
		level = int.Parse(split[1]);
	}

	public static bool operator ==(LevelId id1, LevelId id2) {
		return id1.Equals(id2);
	}

	public static bool operator !=(LevelId id1, LevelId id2) {
		return !id1.Equals(id2);
	}

    public override int GetHashCode() {
		return world.GetHashCode() + level.GetHashCode();
    }

    public override bool Equals(object obj) {
        if (obj == null || this.GetType() != obj.GetType()) {
            return false;
        }
        return ((LevelId)obj).world == world && ((LevelId)obj).level == level;
    }

	/// <summary>
	/// Like the string constructor, but returns null for null input, a part count other than two,
	/// or a non-numeric part.
	/// </summary>
	public static LevelId? fromString(string str) {
		if (str == null) {
			return null;
		}

		if (str.StartsWith("world ")) {
			str = str.Substring("world ".Length);
		}

		string[] split = str.Split('-');
		if (split.Length != 2) {
			return null;
		}
		int world;
		if (!int.TryParse(split[0], out world)) {
			return null;
		}
		int level;
		if (!int.TryParse(split[1], out level)) {
			return null;
		}
		return new LevelId(new WorldId(world), level);
	}

	public override string ToString() {
		return world.id + "-" + level;
    }

    /// <summary>
    /// Example: world 3, level 7 gives "world 3-7".
    /// </summary>
    public string sceneName() {
		return "world " + ToString();
	}
}
