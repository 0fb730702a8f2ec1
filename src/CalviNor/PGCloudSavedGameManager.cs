using UnityEngine;
using System.Text;
using LitJson;

namespace CalviNor
{
    /// <summary>
    /// Packs the save for the game-service saved games and restores it, and tells the player how a
    /// cloud save or load went. GPGSController calls it back at each step.
    /// </summary>
    public class PGCloudSavedGameManager : Singleton<PGCloudSavedGameManager>
    {
        const string stringKeySection = "string";
        const string intKeySection = "int";

        #region Save
        /// <summary>
        /// The keys of GameSave.StringKey and GameSave.IntKey that the save holds, as ASCII JSON
        /// (LitJson escapes anything else), since GPGSController reads the bytes back as ASCII.
        /// </summary>
        public byte[] GetGameSave()
        {
            // the in-game cash is written back first so the save holds what the player sees
            GameSave.Cash = DataCenter.Instance.RealTimeCash.ToString("R");

            JsonData strings = new JsonData();
            strings.SetJsonType(JsonType.Object);
            for (int i = 0; i < GameSave.StringKey.Length; i++)
            {
                if (PlayerPrefs.HasKey(GameSave.StringKey[i]))
                    strings[GameSave.StringKey[i]] = PlayerPrefs.GetString(GameSave.StringKey[i]);
            }

            JsonData ints = new JsonData();
            ints.SetJsonType(JsonType.Object);
            for (int i = 0; i < GameSave.IntKey.Length; i++)
            {
                if (PlayerPrefs.HasKey(GameSave.IntKey[i]))
                    ints[GameSave.IntKey[i]] = PlayerPrefs.GetInt(GameSave.IntKey[i]);
            }

            JsonData save = new JsonData();
            save[stringKeySection] = strings;
            save[intKeySection] = ints;
            return Encoding.ASCII.GetBytes(save.ToJson());
        }

        public void SaveGameDataDidSuccess(string lastModified)
        {
            GameSave.LastCloudUpdate = lastModified;
            if (SettingMenu.instance != null)
                SettingMenu.instance.RefreshLastCloudUpdate();
            Debug.Log("#Cloud: save updated " + lastModified);
            ShowResult("txt_cloud_save", "txt_cloud_save_success");
        }

        public void SaveGameDataDidFail(string error)
        {
            Debug.LogWarning("#Cloud: save failed " + error);
            ShowResult("txt_cloud_save", "txt_cloud_save_fail");
        }
        #endregion

        #region Load
        /// <summary>
        /// Replaces the listed keys with the saved ones (a listed key the save lacks is deleted, so it
        /// reads its default) and restarts the game on them.
        /// </summary>
        public void FetchSavedGamesDidSuccess(string data)
        {
            JsonData save;
            try
            {
                save = JsonMapper.ToObject(data);
            }
            catch (JsonException e)
            {
                FetchSavedGamesDidFail(e.Message);
                return;
            }

            JsonData strings = save.Keys.Contains(stringKeySection) ? save[stringKeySection] : null;
            for (int i = 0; i < GameSave.StringKey.Length; i++)
            {
                string key = GameSave.StringKey[i];
                if (strings != null && strings.Keys.Contains(key))
                    PlayerPrefs.SetString(key, (string)strings[key]);
                else
                    PlayerPrefs.DeleteKey(key);
            }

            JsonData ints = save.Keys.Contains(intKeySection) ? save[intKeySection] : null;
            for (int i = 0; i < GameSave.IntKey.Length; i++)
            {
                string key = GameSave.IntKey[i];
                if (ints != null && ints.Keys.Contains(key))
                    PlayerPrefs.SetInt(key, (int)ints[key]);
                else
                    PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.Save();
            Debug.Log("#Cloud: save restored, restarting");

            RestartGame();
        }

        public void FetchSavedGamesDidFail(string error)
        {
            Debug.LogWarning("#Cloud: load failed " + error);
            ShowResult("txt_cloud_load", "txt_cloud_load_fail");
        }

        public void FetchSavedGamesDidCancel(string status)
        {
            Debug.Log("#Cloud: load cancelled " + status);
            ShowResult("txt_cloud_load", "txt_cloud_load_cancel");
        }
        #endregion

        public void PlayerNotAuthenticated(string error)
        {
            Debug.LogWarning("#Cloud: " + error);
            ShowResult("txt_notice", "txt_cloud_not_signed_in");
        }

        /// <summary>
        /// The game starts again from the loading scene, as at launch, so every system reads the
        /// restored save.
        /// </summary>
        private void RestartGame()
        {
            GameController.IsGameStart = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene("InitScene");
        }

        private void ShowResult(string title, string description)
        {
            PopupManager.Instance.AddPopupToQueueAndShow(PopupManager.Instance.MessageParams(title, description));
        }
    }
}
