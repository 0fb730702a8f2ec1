// Stand-in for Google Play Games saved games (namespace GooglePlayGames.BasicApi.SavedGame):
// the saved-game client, its metadata and statuses. Written from src/GPGSController.cs and
// src/CloudSaveMeta.cs.
//
// Saved games are files in the folder the setting GAME_CLOUD_DIR names (default:
// <Application.persistentDataPath>/cloud): "<name>.save" holds the data, "<name>.meta" the
// description and played time (and "<name>.png" the cover image, when one is sent); the last
// modified time is the .meta file's. Every call answers on a later frame, and answers
// AuthenticationError while the player is signed out.
// - OpenWithAutomaticConflictResolution(name, ...) opens that save (an empty new one if none has
//   that name: no file is written until CommitUpdate). There is one device, so no conflicts.
// - ReadBinaryData gives the data of an open save; CommitUpdate writes data and metadata and
//   closes it. Both answer BadInputError for a save that is not open.
// - ShowSelectSavedGameUI (the picker) answers as the player would: the newest saved game if one
//   exists (SavedGameSelected); if none exists, "new" when the caller offers creating one
//   (SavedGameSelected with a new, empty save named "save-<yyyyMMddHHmmss>"), else closing the
//   picker (UserClosedUI), since there is nothing to pick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI,
        AuthenticationError
    }

    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        BadInputError,
        InternalError
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public class SavedGameMetadataUpdate
    {
        private string description;
        private TimeSpan? playedTime;
        private byte[] pngCoverImage;

        internal string UpdatedDescription { get { return description; } }
        internal TimeSpan? UpdatedPlayedTime { get { return playedTime; } }
        internal byte[] UpdatedPngCoverImage { get { return pngCoverImage; } }

        public class Builder
        {
            private string description;
            private TimeSpan? playedTime;
            private byte[] pngCoverImage;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                this.playedTime = playedTime;
                return this;
            }

            public Builder WithUpdatedPngCoverImage(byte[] pngCoverImage)
            {
                this.pngCoverImage = pngCoverImage;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
                update.description = description;
                update.playedTime = playedTime;
                update.pngCoverImage = pngCoverImage;
                return update;
            }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal class LocalSavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        public string Description { get; set; }
        public string CoverImageURL { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }
    }

    /// <summary>Saved games as files in a local folder (see the top of this file).</summary>
    internal class LocalSavedGameClient : ISavedGameClient
    {
        private PlayGamesPlatform platform;

        public LocalSavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Application.persistentDataPath, "cloud");
                return dir;
            }
        }

        private static string PathOf(string filename, string extension)
        {
            return Path.Combine(Folder, filename + extension);
        }

        /// <summary>Names the real service accepts: 1 to 100 of a-z A-Z 0-9 - . _ ~</summary>
        private static bool IsValidName(string filename)
        {
            if (string.IsNullOrEmpty(filename) || filename.Length > 100)
                return false;
            foreach (char c in filename)
            {
                bool ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~';
                if (!ok)
                    return false;
            }
            return true;
        }

        /// <summary>The stored metadata of a save, or null if there is no such save.</summary>
        private static LocalSavedGameMetadata Load(string filename, bool open)
        {
            string metaPath = PathOf(filename, ".meta");
            if (!File.Exists(metaPath))
                return null;
            LocalSavedGameMetadata meta = new LocalSavedGameMetadata();
            meta.IsOpen = open;
            meta.Filename = filename;
            meta.Description = "";
            meta.CoverImageURL = File.Exists(PathOf(filename, ".png")) ? new Uri(Path.GetFullPath(PathOf(filename, ".png"))).AbsoluteUri : "";
            meta.LastModifiedTimestamp = File.GetLastWriteTime(metaPath);
            foreach (string line in File.ReadAllLines(metaPath))
            {
                int eq = line.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = line.Substring(0, eq);
                string value = line.Substring(eq + 1);
                if (key == "description")
                    meta.Description = value;
                else if (key == "playedTimeTicks")
                    meta.TotalTimePlayed = new TimeSpan(long.Parse(value));
            }
            return meta;
        }

        private static LocalSavedGameMetadata NewSave(string filename, bool open)
        {
            LocalSavedGameMetadata meta = new LocalSavedGameMetadata();
            meta.IsOpen = open;
            meta.Filename = filename;
            meta.Description = "";
            meta.CoverImageURL = "";
            meta.TotalTimePlayed = TimeSpan.Zero;
            meta.LastModifiedTimestamp = DateTime.Now;
            return meta;
        }

        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!platform.IsAuthenticated())
                {
                    callback(SelectUIStatus.AuthenticationError, null);
                    return;
                }
                LocalSavedGameMetadata newest = null;
                if (Directory.Exists(Folder))
                {
                    foreach (string metaPath in Directory.GetFiles(Folder, "*.meta"))
                    {
                        LocalSavedGameMetadata meta = Load(Path.GetFileNameWithoutExtension(metaPath), false);
                        if (meta != null && (newest == null || meta.LastModifiedTimestamp > newest.LastModifiedTimestamp))
                            newest = meta;
                    }
                }
                if (newest != null)
                {
                    Debug.Log("[GPGS stand-in] saved game picked: " + newest.Filename);
                    callback(SelectUIStatus.SavedGameSelected, newest);
                }
                else if (showCreateSaveUI)
                {
                    Debug.Log("[GPGS stand-in] no saved game: new save picked");
                    callback(SelectUIStatus.SavedGameSelected, NewSave("save-" + DateTime.Now.ToString("yyyyMMddHHmmss"), false));
                }
                else
                {
                    Debug.Log("[GPGS stand-in] no saved game to pick: picker closed");
                    callback(SelectUIStatus.UserClosedUI, null);
                }
            });
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!platform.IsAuthenticated())
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                else if (!IsValidName(filename))
                    callback(SavedGameRequestStatus.BadInputError, null);
                else
                    callback(SavedGameRequestStatus.Success, Load(filename, true) ?? NewSave(filename, true));
            });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!platform.IsAuthenticated())
                {
                    completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                if (metadata == null || !metadata.IsOpen)
                {
                    completedCallback(SavedGameRequestStatus.BadInputError, null);
                    return;
                }
                string dataPath = PathOf(metadata.Filename, ".save");
                byte[] data;
                try
                {
                    data = File.Exists(dataPath) ? File.ReadAllBytes(dataPath) : new byte[0];
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[GPGS stand-in] reading " + dataPath + " failed: " + e.Message);
                    completedCallback(SavedGameRequestStatus.InternalError, null);
                    return;
                }
                Debug.Log("[GPGS stand-in] saved game read: " + metadata.Filename + " (" + data.Length + " bytes)");
                completedCallback(SavedGameRequestStatus.Success, data);
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SdkCallbackQueue.Post(() =>
            {
                if (!platform.IsAuthenticated())
                {
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                if (metadata == null || !metadata.IsOpen)
                {
                    callback(SavedGameRequestStatus.BadInputError, null);
                    return;
                }
                string description = metadata.Description ?? "";
                TimeSpan played = metadata.TotalTimePlayed;
                if (updateForMetadata != null && updateForMetadata.UpdatedDescription != null)
                    description = updateForMetadata.UpdatedDescription;
                if (updateForMetadata != null && updateForMetadata.UpdatedPlayedTime.HasValue)
                    played = updateForMetadata.UpdatedPlayedTime.Value;
                try
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllBytes(PathOf(metadata.Filename, ".save"), updatedBinaryData ?? new byte[0]);
                    if (updateForMetadata != null && updateForMetadata.UpdatedPngCoverImage != null)
                        File.WriteAllBytes(PathOf(metadata.Filename, ".png"), updateForMetadata.UpdatedPngCoverImage);
                    StringBuilder sb = new StringBuilder();
                    sb.Append("description=").Append(description.Replace("\n", " ")).Append('\n');
                    sb.Append("playedTimeTicks=").Append(played.Ticks).Append('\n');
                    File.WriteAllText(PathOf(metadata.Filename, ".meta"), sb.ToString());
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[GPGS stand-in] writing saved game " + metadata.Filename + " failed: " + e.Message);
                    callback(SavedGameRequestStatus.InternalError, null);
                    return;
                }
                Debug.Log("[GPGS stand-in] saved game written: " + metadata.Filename + " (" + (updatedBinaryData == null ? 0 : updatedBinaryData.Length) + " bytes)");
                callback(SavedGameRequestStatus.Success, Load(metadata.Filename, false));
            });
        }
    }
}
