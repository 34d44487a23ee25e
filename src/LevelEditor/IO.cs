/*
 * Saves custom levels to disk as JSON with Unity's JsonUtility and loads them back. Saving
 * flattens a CustomLevel into SerializableLevel: the pieces become one ordered array, and station
 * data, wagon data and both ends of each wagon connection point at pieces by their position in
 * that array. Loading first rebuilds every piece in that same order and then attaches station and
 * wagon data by index, so the array order is what links everything. Old-format JSON is migrated
 * before parsing, and load failures are logged and give back an empty CustomLevel instead of
 * throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace LevelEditor
{
    public static class IO
    {
        /// <summary>
        /// Written into every saved file.
        /// </summary>
        static readonly string currentVersion = "1.1";
        static readonly string extension = ".conduct";
        static readonly string subfolderName = "customLevels";

        /// <summary>
        /// JsonUtility only writes nested structs marked Serializable, so each of these types needs
        /// the attribute.
        /// </summary>
        [System.Serializable]
        public struct PieceInstanceInfo
        {
            /// <summary>
            /// On load this is matched by name against Pieces.pieces to find the piece again.
            /// </summary>
            public string pieceName;
            public Vector3 position;
            public float rotation;
            public bool flipped;
        }

        [System.Serializable]
        public struct SerializableLevel
        {
            public string version;
            public PieceInstanceInfo[] pieceInfos;
            public StationPropertiesInfo[] stationInfos;
            public WagonPropertiesInfo[] wagonInfos;
            public CustomLevel.Properties properties;
            public string theme;
        }

        [System.Serializable]
        public struct StationPropertiesInfo
        {
            /// <summary>
            /// Position of the station's piece in pieceInfos, which is the same as its position in
            /// placedPieces when saved.
            /// </summary>
            public int pieceInfoIndex;
            public StationProperties stationProperties;
        }

        [System.Serializable]
        public struct WagonConnectionInfo
        {
            /// <summary>
            /// Both piece indexes are positions in pieceInfos. fromIndex, toIndex and progress are
            /// copied through unchanged.
            /// </summary>
            public int fromPieceIndex;
            public int fromIndex;
            public int toPieceIndex;
            public int toIndex;
            public float progress;
        }

        [System.Serializable]
        public struct WagonPropertiesInfo
        {
            public int pieceInfoIndex;
            public WagonConnectionInfo[] wagonConnectionInfos;
        }

        /// <summary>
        /// Cache for folderPath. Null or empty means the path has not been worked out yet.
        /// </summary>
        static string _folderPath;
        public static string folderPath
        {
            get
            {
                // The path is worked out on first access and reused after that.
                if (string.IsNullOrEmpty(_folderPath))
                {
                    var steamPath = Data.data().steam.getInstallDirectory();
                    // Falls back to the user's desktop when no install directory is returned.
                    if (steamPath == null)
                    {
                        _folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    }
                    else
                    {
                        // CreateSubdirectory creates the folder if it is missing and returns it,
                        // so later file calls have a folder to use.
                        _folderPath = steamPath.CreateSubdirectory(subfolderName).FullName;
                    }

                    Debug.Log("Save directory: " + _folderPath);
                }

                return _folderPath;
            }
        }

        public static string getPathForFilename(string filename)
        {
            // For example, the filename "level1" becomes folderPath + "/level1.conduct" on systems
            // where the separator is "/".
            return folderPath + Path.DirectorySeparatorChar + filename + IO.extension;
        }

        public static bool doesPathExist(string path)
        {
            return File.Exists(path);
        }

        public static string[] getFilePaths()
        {
            // Only the top level of the folder is searched, not subfolders.
            return Directory.GetFiles(IO.folderPath, "*" + IO.extension);
        }

        public static string getNewestFromPaths(string[] paths)
        {
            // Gives the path with the latest last-write time, or null for an empty array.
            return paths.OrderByDescending(File.GetLastWriteTime).FirstOrDefault();
        }

        /// <summary>
        /// Catches read errors such as a missing file. getLevelFromJson catches its own parse
        /// errors separately.
        /// </summary>
        public static CustomLevel loadLevel(string path)
        {
            try
            {
                var json = File.ReadAllText(path);
                return getLevelFromJson(json);
            }
            catch (System.Exception exception)
            {
                Debug.Log(exception.StackTrace);
                Debug.LogError("Something went wrong when loading the level...");
                return new CustomLevel();
            }
        }

        /// <summary>
        /// Nothing is caught here, so write errors reach the caller, and the changed flag is
        /// cleared only after the write succeeds.
        /// </summary>
        public static void saveLevel(string path, CustomLevel level)
        {
            SerializableLevel serializableLevel = getSerializableLevel(level);
            // The true argument makes the output indented and readable.
            var json = JsonUtility.ToJson(serializableLevel, true);
            File.WriteAllText(path, json);
            level.properties.changed = false;
        }

        public static SerializableLevel getSerializableLevel(CustomLevel level)
        {
            // Keeps placedPieces order, so index i below refers to the same piece in pieceInfos.
            var pieceInfos = level.placedPieces.Select(getInstanceInfo);

            List<StationPropertiesInfo> stationInfos = new List<StationPropertiesInfo>();
            List<WagonPropertiesInfo> wagonInfos = new List<WagonPropertiesInfo>();
            for (int i = 0; i < level.placedPieces.Count; i++)
            {
                var piece = level.placedPieces[i];
                // Only stations get an entry, holding i so the loader can put the properties back
                // on the right piece.
                if (piece.piece.type == PieceType.station)
                {
                    stationInfos.Add(new StationPropertiesInfo{pieceInfoIndex = i, stationProperties = piece.stationProperties});
                }

                if (piece.piece.type == PieceType.train || piece.piece.type == PieceType.car)
                {
                    List<WagonConnectionInfo> connectionInfos = new List<WagonConnectionInfo>();
                    for (int j = 0; j < piece.wagonProperties.connections.Length; j++)
                    {
                        WagonConnection connection = piece.wagonProperties.connections[j];
                        connectionInfos.Add(new WagonConnectionInfo
                        {
                            fromIndex = connection.fromIndex,
                            toIndex = connection.toIndex,
                            progress = connection.progress,
                            fromPieceIndex = level.placedPieces.IndexOf(connection.fromPiece),
                            toPieceIndex = level.placedPieces.IndexOf(connection.toPiece)
                        });
                    }

                    wagonInfos.Add(new WagonPropertiesInfo{
                        pieceInfoIndex = i,
                        wagonConnectionInfos = connectionInfos.ToArray()
                    });
                }
            }

            // The theme is stored by its id only and looked up again on load.
            return new SerializableLevel
            {
                version = currentVersion,
                pieceInfos = pieceInfos.ToArray(),
                stationInfos = stationInfos.ToArray(),
                wagonInfos = wagonInfos.ToArray(),
                properties = level.properties,
                theme = level.theme.id
            };
        }

        public static CustomLevel getLevelFromJson(string json)
        {
            try
            {
                // Old-format text is rewritten before parsing so the rest of this method reads
                // only the current layout.
                if (Migration.isV1Format(json))
                {
                    Debug.Log("Old level format being loaded, migrating...");
                    json = Migration.migrateJSON(json);
                }
                SerializableLevel level = JsonUtility.FromJson<SerializableLevel>(json);
                List<PieceInstance> placedPieces = new List<PieceInstance>();
                // Instances are rebuilt in file order so that the stored indexes line up with
                // placedPieces.
                foreach (var info in level.pieceInfos)
                {
                    var piece = Pieces.pieces.ToList().Find(x => x.name == info.pieceName);

                    PieceInstance instance = new PieceInstance(piece)
                    {
                        position = info.position,
                        rotation = info.rotation,
                        flipped = info.flipped
                    };
                    placedPieces.Add(instance);
                }

                // Runs after every piece exists, so any stored index in range is valid.
                foreach (StationPropertiesInfo stationInfo in level.stationInfos)
                {
                    placedPieces[stationInfo.pieceInfoIndex].stationProperties = stationInfo.stationProperties;
                }

                // Connections can point at pieces anywhere in the list, including ones listed
                // later, so they can only be resolved after the full list is built.
                foreach (WagonPropertiesInfo wagonInfo in level.wagonInfos)
                {
                    WagonConnection[] connections = new WagonConnection[wagonInfo.wagonConnectionInfos.Length];
                    for (int i = 0; i < wagonInfo.wagonConnectionInfos.Length; i++)
                    {
                        var info = wagonInfo.wagonConnectionInfos[i];
                        connections[i] = new WagonConnection
                        {
                            fromIndex = info.fromIndex,
                            toIndex = info.toIndex,
                            progress = info.progress,
                            fromPiece = placedPieces[info.fromPieceIndex],
                            toPiece = placedPieces[info.toPieceIndex]
                        };
                    }

                    // Replaces the piece's wagon properties with a new object that holds only the
                    // connections.
                    placedPieces[wagonInfo.pieceInfoIndex].wagonProperties = new WagonProperties {connections = connections};
                }

                // Unknown, empty or missing theme ids fall through to the null case below.
                var theme = Themes.themes.Where(t => t.id == level.theme).FirstOrDefault();
                if (theme == null)
                {
                    // default to the first theme if we loaded a bad id
                    theme = Themes.themes[0];
                }

                return new CustomLevel(placedPieces, theme, level.properties);
            }
            catch (System.Exception exception)
            {
                Debug.Log(exception.StackTrace);
                Debug.LogError("Something went wrong when loading the level...");
                return new CustomLevel();
            }
        }

        /// <summary>
        /// Holds only placement data. Station and wagon data are saved separately by index.
        /// </summary>
        private static PieceInstanceInfo getInstanceInfo(PieceInstance instance)
        {
            return new PieceInstanceInfo
            {
                pieceName = instance.piece.name,
                position = instance.position,
                rotation = instance.rotation,
                flipped = instance.flipped
            };
        }
    }
}
