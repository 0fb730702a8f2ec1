using System.Collections.Generic;
using UnityEngine;

namespace PGMusic
{
    /// <summary>
    /// A song of the music player (built-in, device library) or of the music store lists.
    /// filepath is the audio file (library), "default.mp3" (built-in) or the preview URL (store).
    /// </summary>
    public class Song
    {
        public const string UnknownKey = "Unknown";

        public string filepath;
        public string name;
        public string artist;
        public string album;
        /// <summary>
        /// Length in milliseconds, as text ("166000").
        /// </summary>
        public string duration;
        public string key = UnknownKey;
        public Sprite albumArt;
        public List<Chord> chords = new List<Chord>();
        public string itunesId;

        public Song(string filepath, string name, string artist, string album, string duration)
        {
            this.filepath = filepath;
            this.name = name;
            this.artist = artist;
            this.album = album;
            this.duration = duration;
        }

        /// <summary>
        /// Length in whole seconds; 0 when unknown.
        /// </summary>
        public int DurationInSeconds
        {
            get
            {
                long ms;
                if (long.TryParse(duration, out ms))
                {
                    return (int)(ms / 1000);
                }
                return 0;
            }
        }

        /// <summary>
        /// "m:ss", e.g. "2:46" for 166000.
        /// </summary>
        public string displayDuration
        {
            get
            {
                int seconds = DurationInSeconds;
                return (seconds / 60) + ":" + (seconds % 60).ToString("00");
            }
        }
    }
}
