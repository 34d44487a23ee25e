using System;
using UnityEngine;

/// <summary>
/// One world of the world data file: its levels, and the names of its music, ambience and hat
/// theme under Resources.
/// </summary>
[Serializable]
public class WorldData {
	public int id;
	public string musicName;
	public string ambienceName;
	public string hatsName;
	public Level[] levels;

	public AudioClip music { get { return Resources.Load<AudioClip>(musicName); } }
	public AudioClip ambience { get { return Resources.Load<AudioClip>(ambienceName); } }
	public HatTheme hats { get { return Resources.Load<HatTheme>(hatsName); } }
}
