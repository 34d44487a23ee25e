using SimpleJSON;

namespace LevelEditor {
/// Files before version 1.1 have no "version" (or "1.0") and keep stations and wagons inline:
/// {"pieces":[{"pieceName","position","rotation","flipped","stationProperties"?,"wagonConnections"?}],"properties","theme"}.
public static class Migration {
	public static bool isV1Format(string json) {
		var level = JSON.Parse(json);
		return !level.HasKey("version") || level["version"].Value == "1.0";
	}

	/// Moves each piece's station properties and wagon connections into stationInfos and wagonInfos,
	/// which point at the piece by its place in pieceInfos.
	public static string migrateJSON(string json) {
		var old = JSON.Parse(json);
		var pieces = old["pieces"];
		var stations = new JSONNode(JSONNodeType.Array);
		var wagons = new JSONNode(JSONNodeType.Array);
		for (int i = 0; i < pieces.Count; i++) {
			var station = pieces[i].Remove("stationProperties");
			if (station != null) stations.Add(entry(i, "stationProperties", station));
			var connections = pieces[i].Remove("wagonConnections");
			if (connections != null) wagons.Add(entry(i, "wagonConnectionInfos", connections));
		}

		var level = new JSONNode(JSONNodeType.Object);
		level["version"] = "1.1";
		level["pieceInfos"] = pieces;
		level["stationInfos"] = stations;
		level["wagonInfos"] = wagons;
		level["properties"] = old["properties"];
		level["theme"] = old["theme"];
		return level.ToString();
	}

	static JSONNode entry(int pieceIndex, string key, JSONNode value) {
		var node = new JSONNode(JSONNodeType.Object);
		node["pieceInfoIndex"] = pieceIndex;
		node[key] = value;
		return node;
	}
}
}
