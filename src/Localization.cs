using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One language's strings, read from Resources/Localization/&lt;language&gt;: a "key=value" line each.
/// </summary>
public class Localization {
	public SystemLanguage language;
	readonly Dictionary<string, string> strings = new Dictionary<string, string>();

	public Localization(SystemLanguage language) {
		this.language = language;
		TextAsset file = Resources.Load<TextAsset>("Localization/" + language);
		if (file == null) {
			return;
		}
		foreach (string line in file.text.Split('\n')) {
			int split = line.IndexOf('=');
			if (split > 0) {
				strings[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
			}
		}
	}

	/// Null when the language has no text for the key.
	public string text(string key) {
		string value;
		return strings.TryGetValue(key, out value) ? value : null;
	}
}
