/*
 * Builds and remembers the folder where log files go, creating it on disk when needed. The static
 * path is shared by every caller through LogFolder.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Dport_Lite
{
    public class LogObject
    {
        protected static string logFolder;

        public LogObject() { }

        public static void SetDefaultLogFolder()
        {
            try
            {
                System.DateTime dt = System.DateTime.Now;
                // The format gives day, abbreviated month name and four-digit year, so each
                // calendar day gets its own subfolder.
                string subDate = dt.ToString("ddMMMyyyy");

                // The field is assigned before Create runs, so it keeps this path even if Create
                // throws.
                logFolder = GlobalClass.SavedConfigPath + "\\Dport Lite Log\\" + subDate;
                DirectoryInfo info = new DirectoryInfo(logFolder);
                if (!info.Exists) { info.Create(); }

            }
            catch (IOException ioex) { MessageBox.Show(ioex.Message); }

        }

        public static void SetDefaultLogFolder(string folderPath)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(folderPath);
                if (!info.Exists) { info.Create(); }
                // Assigned only after the directory exists or was created, so a failed Create
                // leaves the previous folder in place.
                logFolder = folderPath;
            }
            catch (IOException ioex) { MessageBox.Show(ioex.Message); }

        }

        public static string LogFolder { get { return logFolder; } }

    }
}
