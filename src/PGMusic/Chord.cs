namespace PGMusic
{
    /// <summary>
    /// One chord of a song: its name ("C", "F#m", ...) and the second of the song it starts at.
    /// Serializable because the chord lists are cached in files (BaseFileManager).
    /// </summary>
    [System.Serializable]
    public class Chord
    {
        public string name;
        public float time;

        public Chord(string name, float time)
        {
            this.name = name;
            this.time = time;
        }
    }
}
