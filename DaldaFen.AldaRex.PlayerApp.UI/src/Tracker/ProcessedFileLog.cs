/*
 * Records a file's name, whether it has been processed, and its last write time.
 */
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.Tracker
{
    public class ProcessedFileLog
    {
        public string Name { get; set; }
        public Boolean IsProcessed { get; set; }
        public DateTime LastWriteTime { get; set; }
    }
}
