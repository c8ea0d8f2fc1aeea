// Stands in for UnityEngine.PlayerPrefs: int/float/string preferences kept in the file
// PlayerPrefs.txt under Application.persistentDataPath, one "key=type:value" line each.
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

        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private static string _loadedFile;
        private static DateTime _loadedStamp;

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return _values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            EnsureLoaded();
            return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            EnsureLoaded();
            return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            EnsureLoaded();
            return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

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

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            EnsureLoaded();
            _values[key] = value;
            Write();
        }

        private static string CurrentFile()
        {
            string folder = Application.persistentDataPath;
            return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, FileName);
        }

        private static DateTime Stamp(string file)
        {
            return file != null && File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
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
                int colon = eq < 0 ? -1 : line.IndexOf(':', eq + 1);
                if (colon < 0)
                {
                    continue;
                }
                string key = Unescape(line.Substring(0, eq));
                string type = line.Substring(eq + 1, colon - eq - 1);
                string raw = line.Substring(colon + 1);
                switch (type)
                {
                    case "int":
                        if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                        {
                            _values[key] = i;
                        }
                        break;
                    case "float":
                        if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                        {
                            _values[key] = f;
                        }
                        break;
                    case "string":
                        _values[key] = Unescape(raw);
                        break;
                }
            }
        }

        private static void Write()
        {
            string file = CurrentFile();
            if (file == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in _values)
            {
                sb.Append(Escape(pair.Key)).Append('=');
                switch (pair.Value)
                {
                    case int i:
                        sb.Append("int:").Append(i.ToString(CultureInfo.InvariantCulture));
                        break;
                    case float f:
                        sb.Append("float:").Append(f.ToString("R", CultureInfo.InvariantCulture));
                        break;
                    default:
                        sb.Append("string:").Append(Escape((string)pair.Value));
                        break;
                }
                sb.Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
            _loadedFile = file;
            _loadedStamp = Stamp(file);
        }

        // Backslash escapes keep every entry on one line and keep '=' out of keys.
        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    i++;
                    switch (s[i])
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'e': sb.Append('='); break;
                        default: sb.Append(s[i]); break;
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
