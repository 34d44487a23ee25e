/// <summary>
/// Player preferences kept in the save file and saved on change.
/// </summary>
public static class Preferences {
	public enum SoundSetting { on, noMusic, off }

	public static SoundSetting soundsEnabled {
		get { return (SoundSetting)Data.data().getSaveFile().soundsEnabled; }
		set {
			Data.data().getSaveFile().soundsEnabled = (int)value;
			Data.data().saveData();
		}
	}

	public static int skin {
		get { return Data.data().getSaveFile().skin; }
		set {
			Data.data().getSaveFile().skin = value;
			Data.data().saveData();
		}
	}
}
