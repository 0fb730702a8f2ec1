/*
 * Saves and loads objects of type T as binary-serialized files under Unity's persistent data
 * folder, and turns byte counts into short size strings. WriteFile and ReadFile build each path as
 * APP_DIRECTORY plus the given filename. They share the static error text and the
 * isPersistentDataPathReachable flag, and they report failure by returning false rather than
 * throwing. An UnauthorizedAccessException from either one clears that flag, and after that both
 * refuse without touching the disk. The size helpers convert a value to bytes through ToByte and
 * then pick a unit in SizeToString.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CalviNor
{
    /// <summary>
    /// Static fields in a generic class are separate for each T, so BaseFileManager&lt;A&gt; and
    /// BaseFileManager&lt;B&gt; each keep their own log tag, error text and reachability flag.
    /// </summary>
    public class BaseFileManager<T> where T : class
    {
        public static string LogTag
        {
            set { BaseFileManager<T>.logTag = value; }
        }
        /// <summary>
        /// Prepended to every log line with no separator, giving for example
        /// "[BaseFileManager]Writing: ..." followed by the path.
        /// </summary>
        private static string logTag = "[BaseFileManager]";

        public static string APP_DIRECTORY
        {
            get { return Application.persistentDataPath + "/"; }
        }
        /// <summary>
        /// Holds the exception type name from the last failed read or write, or the missing-file
        /// message from ReadFile; a later success does not reset it.
        /// </summary>
        public static string error = string.Empty;
        /// <summary>
        /// Cleared on the first UnauthorizedAccessException and never set back to true by this
        /// class, so every later read and write for the same T returns false at once.
        /// </summary>
        public static bool isPersistentDataPathReachable = true;

        public static uint KB
        {
            get { return 1024; }
        }
        public static uint MB
        {
            get { return 1048576; }
        }
        public static uint GB
        {
            get { return 1073741824; }
        }

        public static bool Copy(string from, string to)
        {
            return false;
        }

        public static bool Move(string from, string to)
        {
            return false;
        }

        public static bool WriteFile(string filename, T content)
        {
            Debug.Log(logTag + "Writing: " + APP_DIRECTORY + filename);

            if (!isPersistentDataPathReachable)
            {
                Debug.Log(logTag + "Access denied: " + APP_DIRECTORY + filename);
                return false;
            }

            try
            {
                // Creates the persistent data folder if it is absent, because File.Create throws
                // DirectoryNotFoundException when the folder is missing.
                if (!Directory.Exists(APP_DIRECTORY))
                    Directory.CreateDirectory(APP_DIRECTORY);

                BinaryFormatter bf = new BinaryFormatter();
                // File.Create truncates an existing file, so each write replaces the previous
                // content.
                using (FileStream stream = File.Create(APP_DIRECTORY + filename))
                {
                    bf.Serialize(stream, content);
                }
            }
            catch (System.Exception e)
            {
                error = e.GetType().ToString();
                if (e is System.UnauthorizedAccessException)
                    isPersistentDataPathReachable = false;
                return false;
            }
            return true;
        }

        public static bool ReadFile(string filename, out T content)
        {
            Debug.Log(logTag + "Reading: " + APP_DIRECTORY + filename);

            if (!isPersistentDataPathReachable)
            {
                Debug.Log(logTag + "Access denied: " + APP_DIRECTORY + filename);
                content = null;
                return false;
            }

            // A missing file is reported through error and a false return, without going through
            // the catch and without touching the reachability flag.
            if (!File.Exists(APP_DIRECTORY + filename))
            {
                error = "File doesn't exist.";
                content = null;
                return false;
            }

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream stream = File.Open(APP_DIRECTORY + filename, FileMode.Open))
                {
                    // If the stored object is not a T, the cast throws InvalidCastException, which
                    // the catch turns into a false return with null content.
                    content = (T)bf.Deserialize(stream);
                }
            }
            catch (System.Exception e)
            {
                content = null;
                error = e.GetType().ToString();
                if (e is System.UnauthorizedAccessException)
                    isPersistentDataPathReachable = false;
                return false;
            }
            return true;
        }

        public static bool CheckIfFileExist(string filename)
        {
            if (File.Exists(APP_DIRECTORY + filename))
                return true;
            else
                return false;
        }

        public static string SizeToString(ulong size)
        {
            // Comparisons are strict and the division truncates, so 1024 gives "1024 B", 1536
            // gives "1 KB" and 3 * MB + 1 gives "3 MB".
            if (size > GB)
            {
                return (size / GB).ToString() + " GB";
            }
            else if (size > MB)
            {
                return (size / MB).ToString() + " MB";
            }
            else if (size > KB)
            {
                return (size / KB).ToString() + " KB";
            }
            else
                return size.ToString() + " B";
        }

        public static string SizeToString(ulong size, string from)
        {
            return SizeToString(ToByte(size, from));
        }

        public static string SizeToString(ulong size, string from, string to)
        {
            size = ToByte(size, from);
            // Any target other than kb, mb or gb, matched case-insensitively, falls to the byte
            // branch; for example (2, "mb", "kb") becomes 2097152 bytes and returns "2048 KB".
            switch (to.ToLower())
            {
                case "b":
                default:
                    return size + " B";
                case "kb":
                    return (size / KB).ToString() + " KB";
                case "mb":
                    return (size / MB).ToString() + " MB";
                case "gb":
                    return (size / GB).ToString() + " GB";
            }
        }

        public static ulong ToByte(ulong size, string from)
        {
            // Unit names are matched case-insensitively, and an unknown name leaves the size as
            // bytes, so ToByte(5, "tb") returns 5.
            if (from.ToLower() == "gb")
                return size * GB;
            else if (from.ToLower() == "mb")
                return size * MB;
            else if (from.ToLower() == "kb")
                return size * KB;
            else
                return size;
        }

        public static string GetFileSizeAsString(string filePath)
        {
            // The path is used as given and is not joined to APP_DIRECTORY; FileInfo.Length throws
            // FileNotFoundException when the file is missing.
            return SizeToString((ulong)(new FileInfo(filePath)).Length);
        }

        public static long GetFileSize(string filePath)
        {
            return (new FileInfo(filePath)).Length;
        }
    }

}
