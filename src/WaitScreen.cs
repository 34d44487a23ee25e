/*
 * Shows the startup video after forcing 60 fps, normal time scale and a 1280x720 resolution, then
 * applies the saved graphics settings. When the video ends or reports an error, all achievements
 * are set again from the saved progress. The intro scene is then loaded the first time, and level
 * select after that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Video;

public class WaitScreen : MonoBehaviour {

	void Start () {
		Application.targetFrameRate = 60;
		Time.timeScale = 1;
		GetComponent<VideoPlayer>().loopPointReached += onVideoDone;
		GetComponent<VideoPlayer>().errorReceived += onVideoError;
		StartCoroutine(fixResolution());
	}

	/// <summary>
	/// The saved graphics settings are applied only after the end of the frame in which the
	/// resolution was set.
	/// </summary>
	IEnumerator fixResolution() {
		Resolution resolution = Screen.currentResolution;
		Screen.SetResolution(1280, 720, Screen.fullScreen);
		yield return new WaitForEndOfFrame();
		GraphicsSettings graphics = Data.data().getSaveFile().graphics;
		Camera.main.GetComponent<ChangeGraphicsSettings>().applyGraphicsSettings(graphics);
	}

	void onVideoDone(VideoPlayer player) {
		checkAllAchievements();
		startGame();
	}

	void onVideoError(VideoPlayer player, string error) {
		checkAllAchievements();
		Debug.Log("Error playing video: " + error);
		startGame();
	}

	void startGame() {
		// The flag is set before the intro loads, so the next call goes to level select.
		if (!Data.data().didPlayIntro) {
			Data.data().didPlayIntro = true;
			SceneManager.LoadScene("Intro");
		}
		else {
			SceneManager.LoadScene("Level select");
		}
	}

	/// <summary>
	/// Loads the scene in the background but holds its activation back for one second.
	/// </summary>
	IEnumerator loadScene(string name) {
		AsyncOperation process = SceneManager.LoadSceneAsync(name);
		process.allowSceneActivation = false;
		yield return new WaitForSeconds(1);
		process.allowSceneActivation = true;
	}

	void checkAllAchievements() {
		checkTrophyAchievements();
		checkMoonWorldAchievements();
		checkFirstLevelAchievement();
		checkFirstTwoWorldsAchievement();
	}

	/// <summary>
	/// Covers only top-level worlds other than the moon world, which has its own check below. Star
	/// achievements build on each other, so a twoStars rating sets both the oneStar and twoStars
	/// achievements. This relies on the Rating values being ordered.
	/// </summary>
	void checkTrophyAchievements() {
		foreach (WorldId world in WorldId.allWorlds()) {
			if (WorldId.parentWorldId(world) != null) {
				continue;
			}
			if (world == WorldId.moonWorld) {
				continue;
			}
			bool unlocked = Data.data().worldIsUnlocked(world);
			if (unlocked) {
				Data.data().steam.setAchievementForWorldUnlock(world);
			}
			Rating rating = Data.data().ratingForWorld(world);
			if (rating >= Rating.oneStar) {
				Data.data().steam.setAchievementForWorld(world, Rating.oneStar);
			}
			if (rating >= Rating.twoStars) {
				Data.data().steam.setAchievementForWorld(world, Rating.twoStars);
			}
			if (rating >= Rating.threeStars) {
				Data.data().steam.setAchievementForWorld(world, Rating.threeStars);
			}
		}
	}

	/// <summary>
	/// The moon world's unlock achievement is based on the rocket world having any rating other
	/// than notCompleted, not on worldIsUnlocked.
	/// </summary>
	void checkMoonWorldAchievements() {
		Rating rocketRating = Data.data().ratingForWorld(WorldId.rocketWorld);
		if (rocketRating != Rating.notCompleted) {
			Data.data().steam.setAchievementForWorldUnlock(WorldId.moonWorld);
		}
		Rating moonRating = Data.data().ratingForWorld(WorldId.moonWorld);
		if (moonRating >= Rating.oneStar) {
			Data.data().steam.setAchievementForWorld(WorldId.moonWorld, Rating.oneStar);
		}
		if (moonRating >= Rating.twoStars) {
			Data.data().steam.setAchievementForWorld(WorldId.moonWorld, Rating.twoStars);
		}
		if (moonRating >= Rating.threeStars) {
			Data.data().steam.setAchievementForWorld(WorldId.moonWorld, Rating.threeStars);
		}
	}

	void checkFirstLevelAchievement() {
		LevelId levelId = new LevelId(WorldId.grasslandsWorld, 1);
		Rating rating = Data.data().getRating(levelId);
		if (rating != Rating.notCompleted) {
			Data.data().steam.setAchievementForLevel(levelId);
		}
	}

	/// <summary>
	/// The world's actual rating is passed in a single call, rather than one call per star level as
	/// in the other checks.
	/// </summary>
	void checkFirstTwoWorldsAchievement() {
		WorldId worldId = WorldId.farmlandsWorld;
		Rating rating = Data.data().ratingForWorld(worldId);
		if (rating != Rating.notCompleted) {
			Data.data().steam.setAchievementForWorld(worldId, rating);
		}
	}
}
