/*
 * Compares dotted version strings numerically, one part at a time.
 */
using System;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class VersionHelper
    {
        /// <summary>
        /// Whether the dotted version is greater than the base version, part by part as numbers.
        /// </summary>
        public static bool IsGreaterVersion(string version, string baseVersion)
        {
            string[] parts = version.Split('.');
            string[] baseParts = baseVersion.Split('.');
            for (int i = 0; i < Math.Max(parts.Length, baseParts.Length); i++)
            {
                long part = GetPart(parts, i);
                long basePart = GetPart(baseParts, i);
                if (part != basePart)
                {
                    return part > basePart;
                }
            }
            return false;
        }

        private static long GetPart(string[] parts, int index)
        {
            long value = 0;
            if (index < parts.Length)
            {
                // A part that is not a number counts as 0, because TryParse leaves 0 on failure.
                long.TryParse(parts[index].Trim(), out value);
            }
            return value;
        }
    }
}
