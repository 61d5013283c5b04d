// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the player's log,
// whose path the program posts as PM_Player_Config_LogFile.
using System;
using System.Collections.Generic;
using System.IO;

namespace PeerMedia
{
    internal static class Log
    {
        private static readonly object sync = new object();
        public static string Path;

        public static void Write(string line)
        {
            lock (sync)
            {
                if (Path != null)
                {
                    File.AppendAllText(Path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
                }
            }
        }

        public static string Format(Dictionary<string, object> data)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
    }
}
