using System;

/// <summary>
/// A train the depot can show and unlock.
/// </summary>
[Serializable]
public class TrainInfo {
	public string id;
}
