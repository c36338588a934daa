// Stand-in for the INI file reader of the players' RPC library (MvdsRpc.Settings): reads
// "[Section]" and "Key=Value" lines, as package.txt (Converter/Package.cs) and the players'
// identity files are written.
using System;
using System.Collections.Generic;
using System.IO;

namespace MvdsRpc.Settings
{
    public class IniReader
    {
        private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private StringComparer keyComparer = StringComparer.OrdinalIgnoreCase;

        public IniReader()
        {
        }

        /// <summary>Throws when the file can't be read. Lines starting with ';' or '#' are comments.</summary>
        public void LoadFile(string path, bool caseSensitiveKeys)
        {
            keyComparer = caseSensitiveKeys ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            sections = new Dictionary<string, Dictionary<string, string>>(keyComparer);
            Dictionary<string, string> section = GetSection("");
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        private Dictionary<string, string> GetSection(string name)
        {
            Dictionary<string, string> section;
            if (!sections.TryGetValue(name, out section))
            {
                section = new Dictionary<string, string>(keyComparer);
                sections.Add(name, section);
            }
            return section;
        }

        public bool GetString(string section, string key, out string value)
        {
            value = null;
            Dictionary<string, string> keys;
            return sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value);
        }

        /// <summary>Null when the key is missing.</summary>
        public string GetString(string section, string key)
        {
            string value;
            GetString(section, key, out value);
            return value;
        }

        public int GetInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(section, key), out value) ? value : defaultValue;
        }
    }
}
