/*
 * Stores one binary-serialized save object, either in Steam remote storage or in a file on the
 * desktop. FileSaver keeps one static instance: setSteamFileSaver replaces it, and
 * fileSaverForPlatform returns it or builds a Steam saver. Both readers return default(T) on
 * missing or unreadable data, which callers treat as having no save.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;
using Facepunch.Steamworks;

public abstract class FileSaver {
    private static FileSaver fileSaverInstance;

    private const uint steamAppIdPlaceholder = 0U;

    public abstract T readSaveFile<T>();
    public abstract void writeSaveFile<T>(T save);
	public abstract void resetData();

	protected FileSaver() {
    }

    /// <summary>
    /// Always replaces the cached instance. Data.Awake calls it with the live Steam client.
    /// </summary>
    public static FileSaver setSteamFileSaver(Client client) {
        fileSaverInstance = new SteamFileSaver(client);
        return fileSaverInstance;
    }

	/// <summary>
	/// Returns the instance set earlier, otherwise creates a SteamFileSaver with a new Client.
	/// </summary>
	public static FileSaver fileSaverForPlatform(string filename = "save") {
        if (fileSaverInstance != null) {
            return fileSaverInstance;
        }

        fileSaverInstance = new SteamFileSaver(new Client(steamAppIdPlaceholder));
        return fileSaverInstance;
	}
}

class MemoryFileSaver : FileSaver {

	public MemoryFileSaver() {

	}

	/// <summary>
	/// A file named conduct.save in the user's Desktop folder.
	/// </summary>
	string path {
		get {
			return Environment.GetFolderPath(Environment.SpecialFolder.Desktop)+"/conduct.save";
		}
	}

    /// <summary>
    /// Any failure, whether a missing file or bad data, yields default(T).
    /// </summary>
    public override T readSaveFile<T>() {
		try {
            byte[] bytes = File.ReadAllBytes(path);
			MemoryStream stream = new MemoryStream(bytes);
			BinaryFormatter formatter = new BinaryFormatter();
			return (T)formatter.Deserialize(stream);
		} catch (Exception) {
			return default(T);
		}
    }

	public override void writeSaveFile<T>(T save) {
		// 10000 is only the initial capacity; the stream grows as the formatter writes.
		MemoryStream stream = new MemoryStream(10000);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(stream, save);
		File.WriteAllBytes(path, stream.GetBuffer());
	}

	public override void resetData() {
		File.Delete(path);
	}
}


class SteamFileSaver : FileSaver {
    private RemoteStorage remoteStorage;
    private String filename = "conduct2.sav";

    public SteamFileSaver(Client client) {
        // Without a client or its RemoteStorage, remoteStorage stays unset.
        if (client == null || client.RemoteStorage == null) {

        } else {
            remoteStorage = client.RemoteStorage;
        }
    }


    public override T readSaveFile<T>() {

        byte[] bytes = remoteStorage.ReadBytes(filename);

        // Null bytes mean no stored file. This is logged and default(T) is returned, while
        // deserialization errors are logged in full.
        if (bytes == null) {
		    Debug.Log("Couldn't open");
			return default(T);
        } else {
            try {
                MemoryStream stream = new MemoryStream(bytes);
				BinaryFormatter formatter = new BinaryFormatter();
				return (T)formatter.Deserialize(stream);
            } catch (Exception e) {
                Debug.LogError("Failed to read save file, generating new default");
                Debug.LogError(e.ToString());
                return default(T);
            }
        }
    }

    public override void writeSaveFile<T>(T save) {
        MemoryStream stream = new MemoryStream(10000);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(stream, save);
		byte[] bytes = stream.GetBuffer();
        bool result = remoteStorage.WriteBytes(filename, bytes);
        // A failed write is only logged, not thrown, so callers carry on with the in-memory save.
        if (!result) {
            Debug.LogError("Failed to write save file");
        }
    }

    /// <summary>
    /// Writes a zero-length file. BinaryFormatter cannot deserialize an empty stream, so the next
    /// read returns default(T) and a fresh save is created.
    /// </summary>
    public override void resetData() {
        remoteStorage.WriteBytes(filename, new byte[]{});
    }
}
