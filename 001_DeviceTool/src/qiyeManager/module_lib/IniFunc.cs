/*
 * Stores section/key=value settings in a UTF-8 text file. Every read re-parses the whole file into
 * a dictionary, and every write rewrites the whole file after changing the matching line or
 * inserting a new one. Reads and writes share one lock, so calls within this process never
 * interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace module_lib
{
    /// <summary>
    /// 读写程序配置文件(ini格式: [节] 键=值), 托管代码实现
    /// </summary>
    public static class IniFunc
    {
        private static readonly object locker = new object();

        public static string getString(string section, string key, string def, string fileName)
        {
            lock (locker)
            {
                string value;
                // Lookup keys are the section and key joined by a newline, the same form Load
                // builds. A null name, a missing file or a missing key all return def, or "" when
                // def is null.
                if (fileName != null && File.Exists(fileName) && Load(fileName).TryGetValue(section + "\n" + key, out value))
                {
                    return value;
                }
                return def ?? "";
            }
        }

        public static void setString(string section, string key, string value, string fileName)
        {
            if (fileName == null)
            {
                return;
            }
            lock (locker)
            {
                List<string> lines = File.Exists(fileName) ? new List<string>(File.ReadAllLines(fileName, Encoding.UTF8)) : new List<string>();
                string current = null;
                // sectionEnd marks the index just past the last line seen inside the target
                // section. For example, with the header at index 2, keys at 3 and 4 and the next
                // header at 5, it ends at 5, so a new key lands at the end of that section.
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2);
                    }
                    else if (current == section && line.Split('=')[0].Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(fileName, lines, Encoding.UTF8);
                        return;
                    }
                    if (current == section)
                    {
                        sectionEnd = i + 1;
                    }
                }
                // When the section is not found, a header is appended and the key is placed
                // directly after it.
                if (sectionEnd < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
                File.WriteAllLines(fileName, lines, Encoding.UTF8);
            }
        }

        private static Dictionary<string, string> Load(string fileName)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            string current = "";
            foreach (string raw in File.ReadAllLines(fileName, Encoding.UTF8))
            {
                string line = raw.Trim();
                int pos = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2);
                }
                else if (pos > 0)
                {
                    // Lines before any header belong to the empty section. A repeated key keeps
                    // its last value, and the value is the rest of the line after the first '='.
                    map[current + "\n" + line.Substring(0, pos).Trim()] = line.Substring(pos + 1);
                }
            }
            return map;
        }
    }
}
