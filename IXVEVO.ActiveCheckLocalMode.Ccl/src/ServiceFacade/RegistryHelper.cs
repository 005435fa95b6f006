using Microsoft.Win32;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    /// <summary>
    /// Reads and writes string values under HKEY_LOCAL_MACHINE\SOFTWARE.
    /// </summary>
    public static class RegistryHelper
    {
        private const string softwareKey = "SOFTWARE\\";

        /// <summary>
        /// The value of name under SOFTWARE\subKey; empty when the key or the value is missing.
        /// </summary>
        public static string ReadReg(string subKey, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(softwareKey + subKey))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// Reads a RegistryVariables entry: a key path whose last part is the value name.
        /// </summary>
        public static string ReadReg(string path)
        {
            // Example: "A\\B\\Lang" reads value Lang under SOFTWARE\\A\\B. With no backslash,
            // index is -1 and Substring throws.
            int index = path.LastIndexOf('\\');
            return ReadReg(path.Substring(0, index), path.Substring(index + 1));
        }

        public static void WriteReg(string subKey, string name, string value)
        {
            // CreateSubKey opens the key if it already exists. Writing needs write access to
            // HKEY_LOCAL_MACHINE.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(softwareKey + subKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
