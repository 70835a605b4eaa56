/*
 * Reads where a Windows shortcut file points, through the Windows Script Host COM library.
 */
using IWshRuntimeLibrary;

namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public static partial class ShortcutHelper
    {
        /// <summary>
        /// The path the shortcut file points to.
        /// </summary>
        public static string GetShortcutTargetFile(string shortcutFilename)
        {
            WshShell wshShell = new WshShell();
            // CreateShortcut loads the settings of an existing shortcut; without a call to Save,
            // nothing is written to disk.
            IWshShortcut shortcut = (IWshShortcut)wshShell.CreateShortcut(shortcutFilename);
            return shortcut.TargetPath;
        }
    }
}
