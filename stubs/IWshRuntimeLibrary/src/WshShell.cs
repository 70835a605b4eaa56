// Stand-in for the Windows Script Host shell (IWshRuntimeLibrary.WshShell / IWshShortcut): a shortcut is a small text file of "Field=value" lines, read again by CreateShortcut.
using System;
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string Description { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>Opens the shortcut at pathLink, with its saved fields when the file exists.</summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    class WshShortcut : IWshShortcut
    {
        readonly string _path;

        public WshShortcut(string path)
        {
            _path = path;
            if (!File.Exists(path))
                return;
            var fields = File.ReadAllLines(path).Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
            TargetPath = fields.TryGetValue(nameof(TargetPath), out string target) ? target : "";
            WorkingDirectory = fields.TryGetValue(nameof(WorkingDirectory), out string directory) ? directory : "";
            Description = fields.TryGetValue(nameof(Description), out string description) ? description : "";
        }

        public string TargetPath { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";
        public string Description { get; set; } = "";

        public void Save()
        {
            File.WriteAllLines(_path, new[]
            {
                nameof(TargetPath) + "=" + TargetPath,
                nameof(WorkingDirectory) + "=" + WorkingDirectory,
                nameof(Description) + "=" + Description,
            });
        }
    }
}
