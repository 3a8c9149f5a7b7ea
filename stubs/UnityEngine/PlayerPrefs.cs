// Stand-in for Unity's PlayerPrefs: int and string values in memory, written through to the
// file that the host names, so progress stays across starts.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        /// <summary>For the host: reads the file, then writes every change through to it.</summary>
        public static void UseFile(string file)
        {
            path = file;
            values.Clear();
            if (File.Exists(file))
            {
                foreach (string[] row in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(r => r.Length == 3))
                {
                    values[row[0]] = row[1] == "int" ? int.Parse(row[2]) : row[2];
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Each change is written to the file at once, while Unity writes to disk on
            // PlayerPrefs.Save or when the application quits.
            Save();
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save()
        {
            if (path != null)
            {
                File.WriteAllLines(path, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
            }
        }
    }
}
