// Stands in for UnityEngine.PlayerPrefs: int preferences kept in the file PlayerPrefs.txt under
// Application.persistentDataPath, one "key=value" line each.
// The file is read on first use (and again when the folder changed or the file was rewritten
// behind its back; a deleted file leaves the prefs as they were) and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();
        private static string _loadedFile;
        private static DateTime _loadedStamp;

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return _values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            EnsureLoaded();
            return _values.TryGetValue(key, out int i) ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            EnsureLoaded();
            _values[key] = value;
            // Each SetInt rewrites the file at once, unlike Unity, which keeps changes in memory
            // until Save or until the application quits.
            Write();
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (_values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            _values.Clear();
            Write();
        }

        public static void Save()
        {
            EnsureLoaded();
            Write();
        }

        private static string CurrentFile() => Path.Combine(Application.persistentDataPath, FileName);

        private static DateTime Stamp(string file)
        {
            return File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
        }

        private static void EnsureLoaded()
        {
            string file = CurrentFile();
            // Unity keeps the prefs apart from the persistent folder.
            if (file == _loadedFile && (Stamp(file) == _loadedStamp || Stamp(file) == DateTime.MinValue))
            {
                return;
            }
            _values.Clear();
            _loadedFile = file;
            _loadedStamp = Stamp(file);
            if (_loadedStamp == DateTime.MinValue)
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq >= 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    _values[line.Substring(0, eq)] = i;
                }
            }
        }

        private static void Write()
        {
            string file = CurrentFile();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, int> pair in _values)
            {
                // Every value is written as an invariant-culture integer on its own line. This
                // matches the parse in EnsureLoaded, so a write followed by a reload gives back
                // the same keys and values.
                sb.Append(pair.Key).Append('=').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
            _loadedFile = file;
            _loadedStamp = Stamp(file);
        }
    }
}
