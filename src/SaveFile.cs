/*
 * Defines the save record that BinaryFormatter stores as a single object: graphics settings,
 * unlock lists, rating lists and assorted flags. Ratings are lists of key/rating pairs with at
 * most one entry per key; they are looked up by linear scan and either updated in place or
 * appended. Fields added later are marked OptionalField and filled in after deserialization, so
 * older saves still load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public struct GraphicsSettings {
	public enum AntialiasSetting { low, medium, high }
	public enum ShadowSetting { off, low, medium, high, veryHigh }
	public enum VSyncSetting { everyFrame, everySecondFrame, none }

	[Serializable]
	public struct ResolutionSetting {
		public int width;
		public int height;

		/// <summary>
		/// True when either dimension is 0. The default 0x0 means no resolution has been chosen.
		/// </summary>
		public bool isZero() {
			return width == 0 || height == 0;
		}
	}

	public AntialiasSetting antialias;
	public ShadowSetting shadows;
	public VSyncSetting vsync;
	public bool ambientOcclusionOn;
	public bool colorblind;
	public ResolutionSetting resolution;
	
	public static GraphicsSettings defaultSettings() {
		return new GraphicsSettings() {
			antialias = AntialiasSetting.low,
			shadows = ShadowSetting.medium,
			vsync = VSyncSetting.everyFrame,
			ambientOcclusionOn = false,
			resolution = new ResolutionSetting() { width = 0, height = 0 },
			colorblind = false
		};
	}
}

[Serializable] public sealed class SaveFile {
	[Serializable] public struct JustCompletedLevel {
		public LevelId levelId;
		public Rating previousRating;
	}

	[Serializable] public struct LevelAndRating {
		public LevelId level;
		public Rating rating;
	}

	[Serializable] public struct OnlineLevelAndRating {
		public string onlineLevelId;
		public Rating rating;
	}

	[Serializable] public struct WorldAndRating {
		public WorldId world;
		public Rating rating;
	}

    public List<LevelAndRating> ratings;

    public List<WorldId> worldsUnlocked;
    public List<WorldAndRating> worldRatings;

    public List<string> trainsUnlocked;
    public List<string> pieceBundlesUnlocked;

	public bool justStarted;
	public int soundsEnabled;
	public bool music;
	public bool colorblind;
	public int skin;
	public bool levelSelectFingerShown;
	public bool rocketAnimationShown;
	/// <summary>
	/// Stored as an array of zero or one element. The getter treats a null or empty array as no
	/// selection.
	/// </summary>
	public WorldId? selectedWorld {
		get {
			return selectedWorldRaw != null && selectedWorldRaw.Length > 0 ? selectedWorldRaw[0] : (WorldId?)null;
		}
		set {
			selectedWorldRaw = value == null ? null : new WorldId[] { value.Value };
		}
	}
	public WorldId[] selectedWorldRaw;
	public JustCompletedLevel? justCompletedLevelInfo;

	/// <summary>
	/// 0 means use the system language; any other value is a SystemLanguage value plus one.
	/// </summary>
	public int languageId;

    public GraphicsSettings graphics;
	public bool didPlayIntro;

	public bool didVisitEditor;
	public int coins;
	public int fatalities;

	/// <summary>
	/// OptionalField lets saves without these fields deserialize. The int then stays 0 and the list
	/// stays null until onDeserialized fills it.
	/// </summary>
	[OptionalField(VersionAdded = 8)] public List<OnlineLevelAndRating> onlineRatings;
	[OptionalField(VersionAdded = 8)] public int onlinePassengersTransported;

    /// <summary>
    /// Every list starts non-null, which the lookup methods depend on.
    /// </summary>
    public SaveFile() {
		justCompletedLevelInfo = null;
		ratings = new List<LevelAndRating>();
		worldsUnlocked = new List<WorldId>();
		worldRatings = new List<WorldAndRating>();
		trainsUnlocked = new List<string>();
		pieceBundlesUnlocked = new List<string>();
		justStarted = true;
		soundsEnabled = 0;
		music = true;
		colorblind = false;
		skin = 0;
		levelSelectFingerShown = false;
		rocketAnimationShown = false;
		selectedWorld = null;
		languageId = 0;
		didPlayIntro = false;
		didVisitEditor = false;
		coins = 0;
		fatalities = 0;
        graphics = GraphicsSettings.defaultSettings();
        onlineRatings = new List<OnlineLevelAndRating>();
        onlinePassengersTransported = 0;
    }

	/// <summary>
	/// Runs after BinaryFormatter finishes, so a save lacking onlineRatings gets an empty list
	/// before getOnlineLevelRating scans it.
	/// </summary>
	[OnDeserialized]
	private void onDeserialized(StreamingContext context) {
		if (onlineRatings == null) {
            // v8.
            Debug.Log("V1.0 save loaded, adding Conduct World stuffs to save file");
            onlineRatings = new List<OnlineLevelAndRating>();
        }
    }

    /// <summary>
    /// Returns the first match, or null when absent; Data maps null to notCompleted.
    /// </summary>
    public Rating? getLevelRating(LevelId level) {
		for (int i = 0; i < ratings.Count; i++) {
			if (ratings[i].level == level) {
				return ratings[i].rating;
			}
		}

		return null;
    }

    /// <summary>
    /// Upsert that keeps one entry per level. Example: setting level 3-7 twice replaces the first
    /// entry instead of adding a second one.
    /// </summary>
    public void setLevelRating(LevelId level, Rating rating) {
		LevelAndRating newLevelAndRating = new LevelAndRating() { level = level, rating = rating };
		for (int i = 0; i < ratings.Count; i++) {
			LevelAndRating levelAndRating = ratings[i];
			if (levelAndRating.level == level) {
				ratings[i] = newLevelAndRating;
				return;
			}
		}

		ratings.Add(newLevelAndRating);
    }

    public Rating? getWorldRating(WorldId world) {
        for (int i = 0; i < worldRatings.Count; i++) {
            if (worldRatings[i].world == world) {
                return worldRatings[i].rating;
            }
        }

        return null;
    }

    /// <summary>
    /// Same upsert pattern, keyed by world.
    /// </summary>
    public void setWorldRating(WorldId world, Rating rating) {
		WorldAndRating newWorldAndRating = new WorldAndRating() { world = world, rating = rating };
        for (int i = 0; i < worldRatings.Count; i++) {
			WorldAndRating worldAndRating = worldRatings[i];
			if (worldAndRating.world == world) {
				worldRatings[i] = newWorldAndRating;
				return;
			}
		}

		worldRatings.Add(newWorldAndRating);
    }

    public Rating? getOnlineLevelRating(string onlineLevelId) {
        for (int i = 0; i < onlineRatings.Count; i++) {
            if (onlineRatings[i].onlineLevelId == onlineLevelId) {
                return onlineRatings[i].rating;
            }
        }

        return null;
    }

    /// <summary>
    /// Same upsert pattern, keyed by the online level's string id.
    /// </summary>
    public void setOnlineLevelRating(string onlineLevelId, Rating rating) {
		OnlineLevelAndRating newLevelAndRating = new OnlineLevelAndRating() { onlineLevelId = onlineLevelId, rating = rating };
		for (int i = 0; i < onlineRatings.Count; i++) {
			OnlineLevelAndRating levelAndRating = onlineRatings[i];
			if (levelAndRating.onlineLevelId == onlineLevelId) {
				onlineRatings[i] = newLevelAndRating;
				return;
			}
		}

		onlineRatings.Add(newLevelAndRating);
    }
}
