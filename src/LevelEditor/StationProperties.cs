/*
 * Serializable station settings: a type and four generation flags.
 */
using System;

namespace LevelEditor {
[Serializable]
public class StationProperties {
	public int type;
	public bool generateType0;
	public bool generateType1;
	public bool generateType2;
	public bool generateType3;
}
}
