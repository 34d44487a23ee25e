using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using LevelEditor;

/// <summary>
/// Sets the level select going: every world island's level buttons (with the hat upgrade of a
/// level just won), the chests and the piece bundles they unlock, the trophies, the chrome buttons
/// and the build button.
/// </summary>
public class LevelSelectController : MonoBehaviour {
	[SerializeField] private LevelSelectButtons buttons;
	[SerializeField] private LevelSelectBuildButton buildButton;
	[SerializeField] private LevelSelectPiecesUnlockedScreen piecesUnlockedScreen;
	[SerializeField] private LevelSelectTrophies trophies;
	[SerializeField] private ChangeScene changeScene;

	/// The editor's themes, found through Resources as Pieces finds the pieces.
	private static PieceBundle[] bundles {
		get { return Resources.LoadAll<PieceBundle>("Bundles"); }
	}

	private void Start() {
		Data data = Data.data();
		SaveFile save = data.getSaveFile();
		SaveFile.JustCompletedLevel? completed = data.justCompletedLevel;
		if (completed != null) {
			WorldId worldId = completed.Value.levelId.world;
			data.justCompletedLevel = null;
			Rating before = data.ratingForWorld(worldId);
			Rating now = data.worldController.calculateRatingForWorld(worldId, true);
			if (now > before) {
				buttons.showWorldCompleteScreen(now, worldId.id.ToString());
			}
		}

		LevelButton completedButton = null;
		foreach (CampaignWorld island in FindObjectsOfType<CampaignWorld>()) {
			Level[] levels = data.worldController.worldDataForId(island.world).levels;
			LevelButton[] levelButtons = island.GetComponentsInChildren<LevelButton>();
			for (int i = 0; i < levelButtons.Length; i++) {
				LevelId levelId = levels[i].levelId;
				levelButtons[i].setData(levels[i]);
				levelButtons[i].setRating(data.getRating(levelId));
				levelButtons[i].animateIn(i * 0.1f);
				levelButtons[i].onOpen.AddListener(closeOthers);
				levelButtons[i].onEnter.AddListener(b => enter(levelId));
				if (completed?.levelId == levelId) {
					completedButton = levelButtons[i];
				}
				if (levelId == new LevelId(WorldId.tutorialWorld, 1) && !save.levelSelectFingerShown) {
					levelButtons[i].showFinger();
					save.levelSelectFingerShown = true;
					data.saveData();
				}
			}
			if (save.selectedWorld == island.world) {
				Camera.main.GetComponent<CameraHandler>().startFollowing(island.gameObject, 0);
			}
		}
		updateWorlds();
		if (completedButton != null) {
			completedButton.setRatingAnimated(completed.Value.previousRating, data.getRating(completed.Value.levelId));
		}

		foreach (LevelSelectChest chest in FindObjectsOfType<LevelSelectChest>()) {
			chest.onBeginUnlock.AddListener(buttons.hideAllButtons);
			chest.onUnlock.AddListener(unlock);
		}
		if (data.rocketWorldReady() && !save.rocketAnimationShown) {
			save.rocketAnimationShown = true;
			data.saveData();
			trophies.StartCoroutine(trophies.allUnlockedRoutine());
		}
		updateBuildButton();
		buttons.showAllButtons();
	}

	/// <summary>
	/// A level can be entered only in an unlocked world; each chest shows whether its world is
	/// opened, can be opened, or neither.
	/// </summary>
	private void updateWorlds() {
		Data data = Data.data();
		foreach (CampaignWorld island in FindObjectsOfType<CampaignWorld>()) {
			foreach (LevelButton button in island.GetComponentsInChildren<LevelButton>()) {
				button.setAvailable(data.worldIsUnlocked(island.world));
			}
		}
		foreach (LevelSelectChest chest in FindObjectsOfType<LevelSelectChest>()) {
			WorldId chestWorld = chest.GetComponentInParent<CampaignWorld>().world;
			chest.setState(data.worldIsUnlocked(chestWorld) ? LevelSelectChest.State.opened
				: data.worldAvailable(chestWorld) ? LevelSelectChest.State.available : LevelSelectChest.State.locked);
		}
	}

	private void updateBuildButton() {
		buildButton.setLocked(!bundles.Any(Data.data().pieceBundleUnlocked));
	}

	/// One level is open at a time.
	private void closeOthers(LevelButton opened) {
		foreach (LevelButton button in FindObjectsOfType<LevelButton>()) {
			if (button != opened) {
				button.setSelected(false);
			}
		}
	}

	private void enter(LevelId levelId) {
		Data.data().getSaveFile().selectedWorld = levelId.world;
		Data.data().saveData();
		SceneManager.LoadScene(levelId.sceneName());
	}

	/// <summary>
	/// A chest has opened: its world and the piece bundle it holds are unlocked.
	/// </summary>
	private void unlock(CampaignWorld campaignWorld) {
		Data data = Data.data();
		data.setWorldUnlocked(campaignWorld.world);
		Camera.main.GetComponent<CameraHandler>().stopFollowing();
		updateWorlds();
		PieceBundle bundle = bundles.FirstOrDefault(b => b.world == campaignWorld.world);
		if (bundle != null) {
			bool firstUnlock = !bundles.Any(data.pieceBundleUnlocked);
			data.unlockPieceBundle(bundle);
			piecesUnlockedScreen.gameObject.SetActive(true);
			piecesUnlockedScreen.setFirstUnlock(firstUnlock);
			piecesUnlockedScreen.setPiecesUnlocked(bundle.pieces.Length);
			Action<Texture2D>[] setImages = { piecesUnlockedScreen.setImage1, piecesUnlockedScreen.setImage2, piecesUnlockedScreen.setImage3 };
			for (int i = 0; i < Mathf.Min(setImages.Length, bundle.pieces.Length); i++) {
				setImages[i](bundle.pieces[i].picture);
			}
			updateBuildButton();
		}
		buttons.showAllButtons();
	}

	/// The build button's press.
	public void build() {
		buildButton.setBuildSceneStatics();
		changeScene.goToEditor(false);
	}
}
