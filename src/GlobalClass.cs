using System.Collections.Generic;
using System.Linq;

namespace Dport_Lite
{
    /// <summary>
    /// Settings shared by the forms and SerialRoutines; MiniTerminal's controls set them.
    /// </summary>
    public static class GlobalClass
    {
        /// <summary>
        /// Folder of the config files, screenshots and the log folder; ends with a separator.
        /// </summary>
        public static string SavedConfigPath;
        public static bool hexMode;
        public static bool DevelopMode;
        /// <summary>
        /// False while the terminal is paused: received data is then neither shown nor logged.
        /// </summary>
        public static bool BTerminal;
        public static bool logging;
        public static bool LogAll;
        public static string[] LoggedItems = new string[0];
        public static int CurrentDPI = 96;

        /// <summary>
        /// Keyed "COMport" and "BaudRate".
        /// </summary>
        public static Dictionary<string, string> COMportSettings = new Dictionary<string, string>();

        public static string GetCOMportSettings(string name)
        {
            string value;
            COMportSettings.TryGetValue(name, out value);
            return value;
        }

        /// <summary>
        /// { 0x24, 0x0D } gives "24 0D ".
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            return string.Concat(data.Select(b => b.ToString("X2") + " "));
        }
    }
}
