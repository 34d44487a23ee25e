using System.IO;
using Facepunch.Steamworks;

/// <summary>
/// Achievements, stats and the install folder through the Steam client.
/// </summary>
public class SteamHandler {
	const uint appId = 0U;

	public Client client;

	public SteamHandler() {
		client = new Client(appId);
	}

	public void dispose() {
		client.Dispose();
	}

	public void setAchievementForWorldUnlock(WorldId world) {
		client.Achievements.Trigger("world_unlocked_" + world.id);
	}

	/// <summary>
	/// There are achievements for one to three stars only; not completed raises none.
	/// </summary>
	public void setAchievementForWorld(WorldId world, Rating rating) {
		if (rating != Rating.notCompleted) {
			client.Achievements.Trigger("world_" + world.id + "_rating_" + (int)rating);
		}
	}

	public void setAchievementForLevel(LevelId level) {
		client.Achievements.Trigger("level_" + level);
	}

	public void setAchievementOnlineLevelDownloaded() {
		client.Achievements.Trigger("online_level_downloaded");
	}

	public void incrementLevelsCompleted() {
		client.Stats.Add("levels_completed");
	}

	public void incrementPassengersKilled(int count) {
		client.Stats.Add("passengers_killed", count);
	}

	public DirectoryInfo getInstallDirectory() {
		return client.InstallFolder;
	}
}
