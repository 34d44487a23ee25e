using SimpleJSON;

namespace LevelEditor {
public static class Migration {
	public static bool isV1Format(string json) {
		throw new System.NotImplementedException();
	}

	public static string migrateJSON(string json) {
		throw new System.NotImplementedException();
	}
}
}
