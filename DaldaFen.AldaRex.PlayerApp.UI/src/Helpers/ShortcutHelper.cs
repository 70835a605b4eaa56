/*
 * Adds and removes .lnk shortcuts in the current user's Startup folder using the Windows Script
 * Host COM shell, which controls whether the app starts at logon. Creation swallows every error,
 * while deletion lets exceptions reach the caller.
 */
using System;
using System.IO;
using IWshRuntimeLibrary;

namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public static partial class ShortcutHelper
    {
        /// <summary>
        /// The shortcut file name is fixed, so a repeated call overwrites the same shortcut. The
        /// working directory is set to the executable's folder, and any failure is ignored without
        /// notice.
        /// </summary>
        public static void CreateStartupFolderShortcut()
        {
            try
            {
                WshShell wshShell = new WshShell();
                string processPath = Environment.ProcessPath;

                string startupFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                IWshShortcut shortcut = (IWshShortcut)wshShell.CreateShortcut(startupFolderPath + "\\" + "HyperTracker" + ".lnk");
                shortcut.WorkingDirectory = Path.GetDirectoryName(processPath);
                shortcut.Description = "AldaRex - HyperTracker";
                shortcut.TargetPath = processPath;
                shortcut.Save();
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Only *.lnk files directly in the Startup folder are checked. A shortcut is deleted when
        /// the path returned by GetShortcutTargetFile ends with targetExeName, ignoring case, so
        /// "App.exe" also matches a target named "MyApp.exe".
        /// </summary>
        public static void DeleteStartupFolderShortcuts(string targetExeName)
        {
            DirectoryInfo info = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Startup));
            FileInfo[] files = info.GetFiles("*.lnk");

            foreach (var file in files)
            {
                if (GetShortcutTargetFile(file.FullName).EndsWith(targetExeName, StringComparison.InvariantCultureIgnoreCase))
                {
                    System.IO.File.Delete(file.FullName);
                }
            }
        }
    }
}
