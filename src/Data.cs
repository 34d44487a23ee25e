/*
 * Keeps the game's single persistent SaveFile and offers typed getters and setters over it;
 * setters write the whole save through a FileSaver as soon as they change it. Data is a singleton
 * that survives scene loads. Awake creates the SteamHandler, then a Steam-backed FileSaver from
 * its client, then loads or creates the save. Several setters also mirror changes to a DataSync
 * when one is present, and report stats and achievements to the SteamHandler. DataSync merges
 * local state with a key-value CloudInterface: the higher rating wins, unlocks are combined, and
 * coins are tracked per device under a hashed device id.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.PostProcessing;
using LevelEditor;
using System.Security.Cryptography;

public class Data : MonoBehaviour {
	public WorldController worldController;
	public TrainsController trainsController;
	public PostProcessingProfile postProcessingProfile;
	/// <summary>
	/// Optional cloud mirror. Every use is null-checked, so when it is absent the game runs on
	/// local data only.
	/// </summary>
	DataSync cloud;
	/// <summary>
	/// The registered singleton, set by Awake or by data().
	/// </summary>
	static Data instance;

	public SteamHandler steam;

	FileSaver saver;
	/// <summary>
	/// SerializeField exposes the live save in the Unity inspector. Awake clears it and then loads
	/// from storage.
	/// </summary>
	[SerializeField] SaveFile saveFile;

    void Start() {
		
    }

    void Update() {
		
	}

	/// <summary>
	/// Releases the Steam handler when the application exits.
	/// </summary>
	void OnApplicationQuit() {
		if (steam != null) {
			steam.dispose();
		}
	}

	/// <summary>
	/// Lazy accessor. When no instance exists it instantiates the "Data" prefab from Resources and
	/// registers its component. It logs an error if the new object ended up outside any scene.
	/// </summary>
	public static Data data() {
		if (instance == null) {
			GameObject inst = (GameObject)GameObject.Instantiate(Resources.Load("Data"));
			inst.name = "Data";
			instance = inst.GetComponent<Data>();
			if (string.IsNullOrEmpty(inst.scene.name)) {
				Debug.LogError("Data created without scene!!");
			}
		}
		return instance;
	}

	public SaveFile getSaveFile() {
		return saveFile;
	}

	[ContextMenu("Save data")]
	public void saveData() {
		saver.writeSaveFile(saveFile);
    }

	[ContextMenu("Load data")]
	public void loadData() {
		// The saver returns default(T), which is null for this class, when the file is missing or
		// unreadable. A fresh default save is then created and written at once, so the next launch
		// finds a valid file.
		saveFile = saver.readSaveFile<SaveFile>();
		if (saveFile == null) {
			saveFile = new SaveFile();
			saveData();
		}
    }

	/// <summary>
	/// A second Data object destroys itself, which keeps one instance. The order is required: steam
	/// must exist before the saver, because the saver is built from steam.client, and the saver
	/// must exist before loadData.
	/// </summary>
	void Awake() {
		if (instance != null) {
			Destroy(gameObject);
		} else {
			#pragma warning disable 0436
			DontDestroyOnLoad(gameObject);
			#pragma warning restore 0436
			instance = this;
			steam = new SteamHandler();
			saver = FileSaver.setSteamFileSaver(steam.client);
			// Drops any inspector-serialized save so that only the loaded or freshly created save
			// is used.
			saveFile = null;
			loadData();
		}
	}


	/// <summary>
	/// Replaces all progress with defaults and persists them immediately.
	/// </summary>
	public void resetEverything() {
		saveFile = new SaveFile();
		saveData();
	}

	/// <summary>
	/// Stores the rating locally first, then mirrors the same value to the cloud if one is
	/// attached.
	/// </summary>
	public void setRating(LevelId level, Rating rating) {
		saveFile.setLevelRating(level, rating);
		saveData();
		if (cloud != null) {
			cloud.setLevelRating(level, rating);
		}
	}

	/// <summary>
	/// A level with no stored entry reads as notCompleted.
	/// </summary>
	public Rating getRating(LevelId level) {
		Rating? rating = saveFile.getLevelRating(level);
        return rating != null ? rating.Value : Rating.notCompleted;
	}

    public void setOnlineRating(string onlineLevelId, Rating rating) {
        saveFile.setOnlineLevelRating(onlineLevelId, rating);
        saveData();
    }

    public Rating getOnlineRating(string onlineLevelId) {
        Rating? rating = saveFile.getOnlineLevelRating(onlineLevelId);
        return rating != null ? rating.Value : Rating.notCompleted;
    }

    public bool didPlayIntro {
		get { return saveFile.didPlayIntro; }
		set { saveFile.didPlayIntro = value; saveData(); }
	}

	public SaveFile.JustCompletedLevel? justCompletedLevel {
		set { saveFile.justCompletedLevelInfo = value; saveData(); }
		get { return saveFile.justCompletedLevelInfo; }
	}

    /// <summary>
    /// passengersDelta may be negative. The result is persisted on every call.
    /// </summary>
    public void changeOnlinePassengersTransported(int passengersDelta) {
        saveFile.onlinePassengersTransported += passengersDelta;
        saveData();
    }

    public int loadOnlinePassengersTransported() {
        return saveFile.onlinePassengersTransported;
    }

    /// <summary>
    /// Goes through saveCoins, which also pushes this device's total to the cloud. Example: with 50
    /// coins, changeCoins(-20) saves 30 and sends "30".
    /// </summary>
    public void changeCoins(int coinsDelta) {
		saveCoins(saveFile.coins + coinsDelta);
	}

    void saveCoins(int coins) {
        saveFile.coins = coins;
        saveData();
        if (cloud != null) {
            cloud.setCoinsForThisDevice(coins);
        }
    }

    /// <summary>
    /// Local state is saved only when the world is new. The cloud write and the Steam achievement
    /// still run on every call, including duplicates.
    /// </summary>
    public void setWorldUnlocked(WorldId world) {
        if (!saveFile.worldsUnlocked.Contains(world)) {
            saveFile.worldsUnlocked.Add(world);
			saveData();
        }

		if (cloud != null) {
			cloud.setWorldUnlocked(world);
		}
		steam.setAchievementForWorldUnlock(world);
    }

	/// <summary>
	/// Tutorial and moon worlds are always unlocked. A sub-world is checked through its parent, so
	/// unlocking the parent unlocks all of its sub-worlds.
	/// </summary>
	public bool worldIsUnlocked(WorldId world) {
		if (world == WorldId.tutorialWorld || world == WorldId.moonWorld) {
			return true;
		}

		WorldId? parentWorld = WorldId.parentWorldId(world);
		if (parentWorld != null) {
			world = parentWorld.Value;
		}

        return saveFile.worldsUnlocked.Contains(world);
    }

	/// <summary>
	/// Decides whether a world can be entered from the unlock state of its prerequisite worlds.
	/// Branches joined with || accept any of several routes; for example, industrial becomes
	/// available once winter, metro or woodlands is unlocked. Grasslands, tutorial and any world
	/// not listed here are always available.
	/// </summary>
	public bool worldAvailable(WorldId world) {
		if (world == WorldId.rainbowRailWorld) {
			return worldIsUnlocked(WorldId.farawayWorld);
        } else if (world == WorldId.grasslandsWorld) {
            return true;
        } else if (world == WorldId.tutorialWorld) {
			return true;
		} else if (world == WorldId.winterWorld) {
			return worldIsUnlocked(WorldId.grasslandsWorld);
		} else if (world == WorldId.tropicalWorld) {
			return worldIsUnlocked(WorldId.grasslandsWorld);
		} else if (world == WorldId.farmlandsWorld) {
			return worldIsUnlocked(WorldId.grasslandsWorld);
		} else if (world == WorldId.harvestHaulWorld) {
			return worldIsUnlocked(WorldId.farmlandsWorld);
        } else if (world == WorldId.christmasWorld) {
            return worldIsUnlocked(WorldId.metroWorld);
        } else if (world == WorldId.industrialWorld) {
			return worldIsUnlocked(WorldId.winterWorld) || worldIsUnlocked(WorldId.metroWorld) || worldIsUnlocked(WorldId.woodlandsWorld);
		} else if (world == WorldId.siloSafariWorld) {
			return worldIsUnlocked(WorldId.industrialWorld);
		} else if (world == WorldId.woodlandsWorld) {
			return worldIsUnlocked(WorldId.tropicalWorld) || worldIsUnlocked(WorldId.industrialWorld);
		} else if (world == WorldId.trunkTroubleWorld) {
			return worldIsUnlocked(WorldId.woodlandsWorld);
		} else if (world == WorldId.metroWorld) {
			return worldIsUnlocked(WorldId.farmlandsWorld) || worldIsUnlocked(WorldId.industrialWorld);
		} else if (world == WorldId.metroBossWorld) {
			return worldIsUnlocked(WorldId.metroWorld);
		} else if (world == WorldId.rocketWorld) {
			return rocketWorldReady();
		}else if (world == WorldId.farawayWorld) {
			return worldIsUnlocked(WorldId.tropicalWorld);
		} else if (world == WorldId.medievalPortalWorld) {
			return worldIsUnlocked(WorldId.farmlandsWorld);
		} else if (world == WorldId.westernPortalWorld) {
			return worldIsUnlocked(WorldId.tropicalWorld);
		} else if (world == WorldId.medievalForestWorld || world == WorldId.medievalCastleWorld || world == WorldId.medievalDragonWorld) {
			return worldIsUnlocked(WorldId.medievalPortalWorld);
		} else if (world == WorldId.westernPrarieWorld || world == WorldId.westernDesertWorld || world == WorldId.westernMausoleumWorld) {
			return worldIsUnlocked(WorldId.westernPortalWorld);
		} else {
			return true;
		}
	}

	/// <summary>
	/// Each of the five listed worlds must have a rating greater than notCompleted. Their ratings
	/// are read through ratingForWorld, so a sub-world would resolve to its parent.
	/// </summary>
	public bool rocketWorldReady() {
        return ratingForWorld(WorldId.rainbowRailWorld) > Rating.notCompleted
			&& ratingForWorld(WorldId.harvestHaulWorld) > Rating.notCompleted
			&& ratingForWorld(WorldId.trunkTroubleWorld) > Rating.notCompleted
			&& ratingForWorld(WorldId.metroBossWorld) > Rating.notCompleted
			&& ratingForWorld(WorldId.siloSafariWorld) > Rating.notCompleted;
	}

    public bool isTrainUnlocked(string id) {
        return saveFile.trainsUnlocked.Contains(id);
    }

    /// <summary>
    /// Works like setWorldUnlocked: it saves only on a new id but writes to the cloud on every
    /// call.
    /// </summary>
    public void setTrainUnlocked(string id) {
        if (!saveFile.trainsUnlocked.Contains(id)) {
            saveFile.trainsUnlocked.Add(id);
            saveData();
        }

		if (cloud != null) {
			cloud.setTrainUnlocked(id);
		}
    }

    /// Return the rating for the given world. Sub worlds use the rating of their parent world.
    public Rating ratingForWorld(WorldId world) {
		WorldId? parentWorld = WorldId.parentWorldId(world);
        if (parentWorld != null) {
            return ratingForWorld(parentWorld.Value);
        }

        // A top-level world with no stored rating reads as notCompleted.
        Rating? rating = saveFile.getWorldRating(world);
		return rating != null ? rating.Value : Rating.notCompleted;
    }

	/// <summary>
	/// Ratings are stored only on top-level worlds, so a sub-world forwards to its parent. The
	/// Steam achievement is therefore reported for the parent world.
	/// </summary>
	public void setRatingForWorld(WorldId world, Rating rating) {
		WorldId? parentWorld = WorldId.parentWorldId(world);
		if (parentWorld != null) {
			setRatingForWorld(parentWorld.Value, rating);
			return;
		}

		saveFile.setWorldRating(world, rating);
        saveData();
		steam.setAchievementForWorld(world, rating);
	}

	/// <summary>
	/// Adds this device's coins to the cached total from other devices, set by the last
	/// DataSync.syncCoins, and clamps the sum at 0. Example: with local 10 and others 30 the result
	/// is 40. Spending 25 then leaves local at -15, and the total shows 15.
	/// </summary>
	public int loadCoins() {
		int coins = saveFile.coins;
		if (cloud != null) {
			coins += cloud.cloudCoins;
		}
		return Mathf.Max(coins, 0);
	}

	/// <summary>
	/// Called after a cloud sync so that a DepotController in the current scene refreshes its
	/// trains. It does nothing when none is found.
	/// </summary>
	public void didUpdate() {
		DepotController depot = FindObjectOfType<DepotController>();
		if (depot != null) {
			depot.updateTrains();
		}
	}

    /// <summary>
    /// Adds to the persisted counter and forwards the same count to the Steam stat.
    /// </summary>
    public void addFatalities(int count) {
        saveFile.fatalities += count;
        saveData();
        steam.incrementPassengersKilled(count);
	}

	public int totalFatalities() {
		return saveFile.fatalities;
	}

    /// <summary>
    /// Updates Steam stats and achievements only; nothing is written to the save file.
    /// </summary>
    public void levelCompleted(LevelId level) {
        steam.incrementLevelsCompleted();
		steam.setAchievementForLevel(level);
    }

	/// <summary>
	/// Applies the saved resolution when Screen.resolutions lists a mode with the same width and
	/// height. Otherwise it adopts the current screen size. The default 0x0 setting matches no
	/// listed mode, so the first call stores the current size. That change stays in memory until
	/// the next saveData.
	/// </summary>
	public void setResolution() {
		GraphicsSettings.ResolutionSetting setting = saveFile.graphics.resolution;
		foreach (Resolution res in Screen.resolutions) {
			if (res.width == setting.width && res.height == setting.height) {
				Screen.SetResolution(setting.width, setting.height, Screen.fullScreen);
				return;
			}
		}

		// If the target resolution doesn't exist, just update the save file to whatever the current resolution is.
		saveFile.graphics.resolution = new GraphicsSettings.ResolutionSetting() {
			width = Screen.width,
			height = Screen.height
		};
		Screen.SetResolution(Screen.width, Screen.height, Screen.fullScreen);
	}

    /// <summary>
    /// Linear scan over the stored bundle ids.
    /// </summary>
    public bool pieceBundleUnlocked(PieceBundle bundle) {
        for (int i = 0, l = saveFile.pieceBundlesUnlocked.Count; i < l; i++) {
            if (saveFile.pieceBundlesUnlocked[i] == bundle.id) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Idempotent: an already unlocked bundle causes no write.
    /// </summary>
    public void unlockPieceBundle(PieceBundle bundle) {
        if (pieceBundleUnlocked(bundle)) {
            return;
        }
        saveFile.pieceBundlesUnlocked.Add(bundle.id);
        saveData();
    }

    /// <summary>
    /// Stores the enum value plus one, so 0 can mean "follow the system language". Example: enum
    /// value 10 is stored as 11, and currentLanguage subtracts 1 to get 10 back.
    /// </summary>
    public void setLanguage(SystemLanguage language) {
        saveFile.languageId = (int)language + 1;
        saveData();
    }

    public SystemLanguage currentLanguage() {
        if (saveFile.languageId == 0) {
            return Application.systemLanguage;
        } else {
            return (SystemLanguage)(saveFile.languageId - 1);
        }
    }
}

/// A fake cloud that does nothing.
public sealed class DefaultCloud : CloudInterface {
	public void setCloudValue(string key, string value) {
		
	}
	public string cloudValue(string key) {
		return null;
	}
	public bool hasCloudUpdates() {
		return false;
	}
}

/// <summary>
/// Reconciles local progress with a CloudInterface through string keys: "level_rating_",
/// "world_unlocked_", "world_rating_", "train_unlocked_", "coins_" plus a device id, and "devices".
/// </summary>
public sealed class DataSync {
	Data data;
	CloudInterface cloud;
	/// <summary>
	/// Reused for every device-id hash in this instance.
	/// </summary>
	MD5CryptoServiceProvider hashing = new MD5CryptoServiceProvider();

	public DataSync(Data data, CloudInterface cloud) {
		this.data = data;
		this.cloud = cloud;
	}

	/// <summary>
	/// Always pairs with DefaultCloud, whose reads return null and whose writes are dropped. A sync
	/// then changes no local progress and resets the cached other-device coin total to 0.
	/// </summary>
	public static DataSync getPlatformSpecificCloud(Data data) {
		return new DataSync(data, new DefaultCloud());
	}

	/// <summary>
	/// Levels, worlds, trains and coins are merged first. didUpdate runs last so the depot sees any
	/// newly unlocked trains.
	/// </summary>
	public void syncGameState() {
		syncLevelRatings();
		syncWorldStatus();
		syncTrains();
		syncCoins();
		data.didUpdate();
	}

	public bool hasCloudUpdates() {
		return cloud.hasCloudUpdates();
	}

	void syncWorldStatus() {
		foreach (WorldId world in WorldId.allWorlds()) {
			syncWorldStatusUnlocked(world);
			syncWorldStatusRating(world);
		}
	}

	/// <summary>
	/// Unlocks are combined from both sides. The side that lacks one gains it, and neither side
	/// ever loses one.
	/// </summary>
	void syncWorldStatusUnlocked(WorldId worldId) {
		bool localUnlocked = data.worldIsUnlocked(worldId);
		bool cloudUnlocked = cloud.cloudValue("world_unlocked_" + worldId.id) == "true";
		if (localUnlocked && !cloudUnlocked) {
			cloud.setCloudValue("world_unlocked_" + worldId.id, "true");
		} else if (cloudUnlocked && !localUnlocked) {
			data.setWorldUnlocked(worldId);
		}
	}

	/// <summary>
	/// The higher rating wins. Example: local 2 and cloud "3" sets the local world rating to 3,
	/// which also reports the achievement. A missing or non-numeric cloud value is replaced by the
	/// local rating.
	/// </summary>
	void syncWorldStatusRating(WorldId worldId) {
		Rating localRating = data.ratingForWorld(worldId);
		string stringCloudRating = cloud.cloudValue("world_rating_" + worldId.id);
		if (string.IsNullOrEmpty(stringCloudRating)) {
			cloud.setCloudValue("world_rating_" + worldId.id, "" + (int)localRating);
			return;
		}

		int intCloudRating;
		if (!int.TryParse(stringCloudRating, out intCloudRating)) {
			cloud.setCloudValue("world_rating_" + worldId.id, "" + (int)localRating);
			return;
		}
		Rating cloudRating = (Rating)intCloudRating;

		if (cloudRating > localRating) {
			data.setRatingForWorld(worldId, cloudRating);
		} else if (localRating > cloudRating) {
			cloud.setCloudValue("world_rating_" + worldId.id, "" + (int)localRating);
		}
	}

    /// <summary>
    /// Covers only the levels listed by worldController. A null cloud value means the level was
    /// never uploaded, so the local rating is written.
    /// </summary>
    void syncLevelRatings() {
        foreach (LevelInfo level in data.worldController.levels) {
			LevelId levelId = level.levelId;
			string cloudKey = "level_rating_" + levelId;
			Rating localRating = data.getRating(levelId);
			string stringCloudRating = cloud.cloudValue(cloudKey);
			if (stringCloudRating == null) {
				// No updates, yet - write to cloud
				cloud.setCloudValue(cloudKey, "" + (int)localRating);
			} else {
				Rating cloudRating = (Rating)int.Parse(stringCloudRating);
				if (cloudRating > localRating) {
					data.setRating(levelId, cloudRating);
				} else if (localRating > cloudRating) {
					cloud.setCloudValue(cloudKey, "" + (int)localRating);
				}
			}
		}
	}

	/// <summary>
	/// Same rule as world unlocks: a train unlocked on either side ends up unlocked on both.
	/// </summary>
	void syncTrains() {
		foreach (TrainInfo train in data.trainsController.trains) {
			bool localTrain = data.isTrainUnlocked(train.id);
			bool cloudTrain = cloud.cloudValue("train_unlocked_" + train.id) == "true";
			if (localTrain && !cloudTrain) {
				cloud.setCloudValue("train_unlocked_" + train.id, "true");
			} else if (cloudTrain && !localTrain) {
				data.setTrainUnlocked(train.id);
			}
		}
	}

	/// <summary>
	/// Each device owns the key "coins_" plus its hashed id, holding that device's local total.
	/// This device's entry is rewritten when it is missing or differs from local coins. The
	/// parsable entries of every other device are summed into PlayerPrefs "coins_cloud", which
	/// cloudCoins reads. Example: other devices hold "30" and "5", so 35 is cached.
	/// </summary>
	void syncCoins() {
		string deviceId = deviceID();
		int totalCoins = 0; // other devices + cloud
		bool checkedEquality = false;
		foreach (string devId in getDevices()) {
			string raw = cloud.cloudValue("coins_" + devId);
			if (raw == null) {
				continue;
			}

			int currentCoins;
			if (!int.TryParse(raw, out currentCoins)) {
				continue;
			}

			if (devId == deviceId) {
				// Check for changes
				int localCoins = data.getSaveFile().coins;
				if (currentCoins != localCoins) {
					registerDeviceIfNeeded();
					cloud.setCloudValue("coins_" + deviceID(), "" + localCoins);
				}
				checkedEquality = true;
			} else {
				totalCoins += currentCoins;
			}
		}

		if (!checkedEquality) {
			registerDeviceIfNeeded();
			cloud.setCloudValue("coins_" + deviceID(), "" + data.getSaveFile().coins);
		}

		PlayerPrefs.SetInt("coins_cloud", totalCoins);
	}

	/// <summary>
	/// Parses a "value-time" string. Any shape other than two integers around a single '-' yields 0
	/// with time 0.
	/// </summary>
	int getCloudCoins(string raw, out int time) {
		string[] split = raw.Split('-');
		if (split.Length != 2) {
			time = 0;
			return 0;
		}
		int value;
		if (!int.TryParse(split[0], out value)) {
			time = 0;
			return 0;
		}
		if (!int.TryParse(split[1], out time)) {
			time = 0;
			return 0;
		}
		return value;
	}

	/// <summary>
	/// Base64 of the MD5 hash of Unity's device identifier. Standard Base64 has no '-', so ids can
	/// be joined with '-' in the "devices" list.
	/// </summary>
	string deviceID() {
		return hashedString(SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// Appends "-" and this device's id to the "devices" value unless the id is already listed. The
	/// first registration from an empty value gives "-id", which leaves an empty first entry.
	/// </summary>
	void registerDeviceIfNeeded() {
		string uniqueDeviceId = deviceID();
		string deviceString = cloud.cloudValue("devices") ?? "";
		string[] devices = deviceString.Split('-');
		foreach (string device in devices) {
			if (device == uniqueDeviceId) {
				// Already registered
				return;
			}
		}

		string newDeviceString = deviceString + "-" + uniqueDeviceId;
		cloud.setCloudValue("devices", newDeviceString);
	}

	string[] getDevices() {
		string deviceString = cloud.cloudValue("devices");
		if (deviceString == null) {
			return new string[]{};
		}
		string[] devices = deviceString.Split('-');
		return devices;
	}

    /// <summary>
    /// Cached total of other devices' coins, written by syncCoins. It is 0 until the first sync.
    /// </summary>
    public int cloudCoins {
        get {
			return PlayerPrefs.GetInt("coins_cloud", 0);
		}
		set {
			PlayerPrefs.SetInt("coins_cloud", value);
		}
    }

	int coinsTime {
		get {
			return PlayerPrefs.GetInt("coinstime", 0);
		}
		set {
			PlayerPrefs.SetInt("coinstime", value);
		}
	}

	/// <summary>
	/// Uses the same key that syncCoins checks for this device.
	/// </summary>
	public void setCoinsForThisDevice(int coins) {
        cloud.setCloudValue("coins_" + deviceID(), "" + coins);
    }

	/// <summary>
	/// These writers use the same key formats the sync methods read, so the next sync sees the
	/// values as already matching.
	/// </summary>
	public void setWorldUnlocked(WorldId world) {
		cloud.setCloudValue("world_unlocked_" + world.id, "true");
	}

	public void setWorldCompleted(WorldId world) {
		cloud.setCloudValue("world_completed_" + world.id, "true");
	}

	public void setTrainUnlocked(string trainId) {
		cloud.setCloudValue("train_unlocked_" + trainId, "true");
	}

	public void setLevelRating(LevelId level, Rating rating) {
		cloud.setCloudValue("level_rating_" + level, "" + (int)rating);
	}

	/// <summary>
	/// MD5 produces 16 bytes, which encode to a 24-character Base64 string.
	/// </summary>
	string hashedString(string str) {
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] toHash = encoding.GetBytes(str);
		byte[] hash = hashing.ComputeHash(toHash);
		return Convert.ToBase64String(hash);
	}
}
