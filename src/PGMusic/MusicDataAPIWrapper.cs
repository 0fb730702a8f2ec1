using System.Collections;
using System.Collections.Generic;
using CalviNor;
using LitJson;
using UnityEngine;

namespace PGMusic
{
    /// <summary>
    /// The music store's lists for GetCountryCodeBridge's country: the top chart, our hot tracks and
    /// search results, as Songs (preview URL in filepath). songs is what the store tab shows: the top
    /// chart (the same list object as topSongs) or the last search's results. When a list arrives
    /// the music player popup is refreshed and its loading popup closed; a failed request keeps the
    /// lists as they were.
    /// </summary>
    public class MusicDataAPIWrapper : MonoBehaviour
    {
        public static MusicDataAPIWrapper instance;

        private const string storeUrl = "https://itunes.apple.com/";
        private const string hotTracksUrl = "https://playerapi.getjamn.com/v1/hot_tracks?";
        private const int limit = 25;

        public List<Song> songs = new List<Song>();
        public List<Song> topSongs = new List<Song>();
        public List<Song> hotTrackList = new List<Song>();

        void Awake()
        {
            instance = this;
        }

        string CountryCode
        {
            get { return Singleton<GetCountryCodeBridge>.Instance.countryCode; }
        }

        public void GetTopSongList()
        {
            StartCoroutine(Fetch(storeUrl + CountryCode.ToLower() + "/rss/topsongs/limit=" + limit + "/json", delegate (List<Song> result)
            {
                topSongs = result;
                songs = topSongs;
            }));
        }

        public void GetHotTracks()
        {
            StartCoroutine(Fetch(hotTracksUrl + "country=" + CountryCode, delegate (List<Song> result)
            {
                hotTrackList.Clear();
                hotTrackList.AddRange(result);
            }));
        }

        /// <summary>
        /// An empty term shows the top chart again.
        /// </summary>
        public void SearchSongsOnItunes(string term)
        {
            if (string.IsNullOrEmpty(term.Trim()))
            {
                songs = topSongs;
                RefreshPopup();
                return;
            }
            PopupManager.Instance.showLoadingPopup(false, null, true, 10);
            StartCoroutine(Fetch(storeUrl + "search?term=" + WWW.EscapeURL(term) + "&country=" + CountryCode + "&media=music&entity=song&limit=" + limit,
                delegate (List<Song> result)
                {
                    songs = result;
                }));
        }

        delegate void SongListReceived(List<Song> result);

        IEnumerator Fetch(string url, SongListReceived received)
        {
            WWW request = new WWW(url);
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.Log("[MusicDataAPI] Request failed: " + request.error);
            }
            else
            {
                List<Song> result = new List<Song>();
                JsonData results = JsonMapper.ToObject(request.text)["results"];
                for (int i = 0; i < results.Count; i++)
                {
                    JsonData track = results[i];
                    Song song = new Song((string)track["previewUrl"], (string)track["trackName"], (string)track["artistName"],
                        (string)track["collectionName"], track["trackTimeMillis"].ToString());
                    song.itunesId = track["trackId"].ToString();
                    if (track.ContainsKey("key"))
                    {
                        song.key = (string)track["key"];
                    }
                    result.Add(song);
                }
                Debug.Log("[MusicDataAPI] " + result.Count + " songs from " + url);
                received(result);
            }
            RefreshPopup();
        }

        void RefreshPopup()
        {
            if (MusicPlayerPopUp.instance != null && MusicPlayerPopUp.instance.gameObject.activeInHierarchy)
            {
                MusicPlayerPopUp.instance.RefreshTable();
            }
            PopupManager.Instance.closeLoadingPopup(false);
        }
    }
}
