using System;

/// <summary>
/// One campaign level as the world data file lists it.
/// </summary>
[Serializable]
public class Level {
	[NonSerialized] public LevelId levelId;
	public string levelName;
	public int passengerTarget;
	public int timeLimit;
}
