using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets the level select going: the selected world's level buttons (with the hat upgrade of a
/// level just won), the chests, the chrome buttons and the build button's press.
/// </summary>
public class LevelSelectController : MonoBehaviour {
	[SerializeField] private LevelButton levelButtonPrefab;
	[SerializeField] private Transform levelButtonParent;
	[SerializeField] private LevelSelectButtons buttons;
	[SerializeField] private LevelSelectBuildButton buildButton;
	[SerializeField] private ChangeScene changeScene;

	private void Start() {
		Data data = Data.data();
		WorldController worlds = data.worldController;
		WorldData world = data.getSaveFile().selectedWorld is WorldId selected ? worlds.worldDataForId(selected) : worlds.allWorldData.First(w => w.levels.Length > 0);
		WorldId worldId = new WorldId(world.id);
		SaveFile.JustCompletedLevel? completed = data.justCompletedLevel;
		for (int i = 0; i < world.levels.Length; i++) {
			LevelId levelId = world.levels[i].levelId;
			LevelButton button = Instantiate(levelButtonPrefab, levelButtonParent);
			button.name = "Level" + levelId.level;
			button.setData(world.levels[i]);
			button.setRating(data.getRating(levelId));
			button.setAvailable(data.worldAvailable(worldId));
			button.animateIn(i * 0.1f);
			button.onEnter.AddListener(b => SceneManager.LoadScene(levelId.sceneName()));
			if (completed?.levelId == levelId) {
				button.setRatingAnimated(completed.Value.previousRating, data.getRating(levelId));
			}
		}
		if (completed?.levelId.world == worldId) {
			data.justCompletedLevel = null;
			Rating before = data.ratingForWorld(worldId);
			Rating now = worlds.calculateRatingForWorld(worldId, true);
			if (now > before) {
				buttons.showWorldCompleteScreen(now, worldId.id.ToString());
			}
		}

		foreach (LevelSelectChest chest in FindObjectsOfType<LevelSelectChest>()) {
			WorldId chestWorld = chest.GetComponentInParent<CampaignWorld>().world;
			chest.setState(data.worldIsUnlocked(chestWorld) ? LevelSelectChest.State.opened
				: data.worldAvailable(chestWorld) ? LevelSelectChest.State.available : LevelSelectChest.State.locked);
			chest.onUnlock.AddListener(campaignWorld => Data.data().setWorldUnlocked(campaignWorld.world));
		}
		buttons.showAllButtons();
	}

	/// The build button's press.
	public void build() {
		buildButton.setBuildSceneStatics();
		changeScene.goToEditor(false);
	}
}
