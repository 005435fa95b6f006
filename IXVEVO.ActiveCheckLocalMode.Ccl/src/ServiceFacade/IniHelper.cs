/*
 * Reads one value from an ini file by scanning its lines in order; it does not call the Windows
 * profile API.
 */
using System.IO;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class IniHelper
    {
        /// <summary>
        /// The value of key in [section] of the ini file, as GetPrivateProfileString reads it; empty when absent.
        /// </summary>
        public static string IniReadValue(string section, string key, string iniPath)
        {
            if (File.Exists(iniPath))
            {
                bool inSection = false;
                foreach (string fileLine in File.ReadAllLines(iniPath))
                {
                    string line = fileLine.Trim();
                    int index = line.IndexOf('=');
                    // A bracketed line switches the section, so a repeated section name is
                    // searched again.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // Section names and keys match case-insensitively, with surrounding spaces
                        // ignored.
                        inSection = string.Compare(line.Substring(1, line.Length - 2).Trim(), section, true) == 0;
                    }
                    else if (inSection && index > 0 && string.Compare(line.Substring(0, index).Trim(), key, true) == 0)
                    {
                        // Only the first '=' splits the line, so "Path = a=b" yields "a=b". The
                        // first match wins.
                        return line.Substring(index + 1).Trim();
                    }
                }
            }
            return string.Empty;
        }
    }
}
