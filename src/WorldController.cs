using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The campaign's worlds and levels, read from Resources/worlds.
/// </summary>
public class WorldController : MonoBehaviour {
	[Serializable]
	class WorldsFile {
		public WorldData[] worlds;
	}

	WorldData[] worlds;
	List<LevelInfo> _levels;

	public WorldData[] allWorldData {
		get {
			load();
			return worlds;
		}
	}

	public List<LevelInfo> levels {
		get {
			load();
			return _levels;
		}
	}

	void load() {
		if (worlds != null) {
			return;
		}
		worlds = JsonUtility.FromJson<WorldsFile>(Resources.Load<TextAsset>("worlds").text).worlds;
		_levels = new List<LevelInfo>();
		foreach (WorldData world in worlds) {
			// Levels are numbered from 1 in file order.
			for (int i = 0; i < world.levels.Length; i++) {
				world.levels[i].levelId = new LevelId(new WorldId(world.id), i + 1);
				_levels.Add(world.levels[i]);
			}
		}
	}

	public bool levelIdIsValid(LevelId levelId) {
		return levelForId(levelId) != null;
	}

	public WorldId? worldIdForLevel(LevelId levelId) {
		return levelIdIsValid(levelId) ? levelId.world : (WorldId?)null;
	}

	public WorldData worldDataForId(WorldId worldId) {
		return allWorldData.FirstOrDefault(w => w.id == worldId.id);
	}

	public Level levelForId(LevelId levelId) {
		return levels.Find(l => l.levelId == levelId);
	}

	/// <summary>
	/// Not completed until every level of the world has a rating, then the lowest of them; a portal
	/// world and its sub-worlds count their levels together. Stored through Data.setRatingForWorld
	/// when save is set.
	/// </summary>
	public Rating calculateRatingForWorld(WorldId worldId, bool save) {
		WorldId portal = WorldId.parentWorldId(worldId) ?? worldId;
		List<LevelInfo> worldLevels = levels.FindAll(l => (WorldId.parentWorldId(l.levelId.world) ?? l.levelId.world) == portal);
		Rating rating = Rating.notCompleted;
		if (worldLevels.Count > 0) {
			rating = worldLevels.Min(level => Data.data().getRating(level.levelId));
		}
		if (save) {
			Data.data().setRatingForWorld(worldId, rating);
		}
		return rating;
	}
}
