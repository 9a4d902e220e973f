using System;
using System.IO;
using UT_Core;

namespace SC.Network
{
    /// <summary>
    /// Where the battle server is. The defaults come from server.ini in the game's config folder
    /// (keys sfs.host, sfs.port, sfs.zone); the match answer may overwrite them before a join.
    /// </summary>
    public class ConnectionConfig
    {
        public const string FILE_NAME = "server.ini";

        public string Host { get; set; }
        public int Port { get; set; }
        public string Zone { get; set; }

        public ConnectionConfig()
        {
            Host = string.Empty;
            Zone = string.Empty;
            Load(Resource.configFolder + FILE_NAME);
        }

        /// <summary>
        /// Lines are key=value; blank lines, [sections] and lines starting with # or ; are
        /// skipped. A missing file leaves the values as they are.
        /// </summary>
        private void Load(string path)
        {
            if (!File.Exists(path))
                return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith("#") || line.StartsWith(";") || line.StartsWith("["))
                    continue;
                string key = line.Substring(0, eq).Trim().ToLowerInvariant();
                string value = line.Substring(eq + 1).Trim();
                int port;
                switch (key)
                {
                    case "sfs.host": Host = value; break;
                    case "sfs.zone": Zone = value; break;
                    case "sfs.port": if (int.TryParse(value, out port)) Port = port; break;
                }
            }
        }
    }
}
