// Stand-in for Excel's Workbook: holds the first worksheet as read by ExcelDataReader and saves it as CSV like Excel does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private readonly List<string[]> _rows = new List<string[]>();

        internal Workbook(string fileName)
        {
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                // Excel saves only the active sheet as CSV; a workbook opened from file starts on its first sheet.
                while (reader.Read())
                {
                    var row = new string[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = FormatCell(reader.GetValue(i));
                    _rows.Add(row);
                }
            }
        }

        public void SaveAs(object Filename, XlFileFormat FileFormat, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null,
            object Local = null)
        {
            if (FileFormat != XlFileFormat.xlCSV)
                throw new NotSupportedException("Only CSV is supported: " + FileFormat);

            // Trailing empty cells are not written, and every row has as many fields as the widest one, as Excel does.
            int width = _rows.Count == 0 ? 0 : _rows.Max(r => LastUsed(r) + 1);
            var text = new StringBuilder();
            foreach (var row in _rows)
            {
                text.Append(string.Join(",", Enumerable.Range(0, width).Select(i => Quote(i < row.Length ? row[i] : string.Empty))));
                text.Append("\r\n");
            }

            // Excel writes CSV in the ANSI code page of the machine.
            File.WriteAllText((string)Filename, text.ToString(), Encoding.GetEncoding(1252));
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            _rows.Clear();
        }

        private static int LastUsed(string[] row)
        {
            int last = row.Length - 1;
            while (last >= 0 && string.IsNullOrEmpty(row[last]))
                last--;
            return last;
        }

        private static string Quote(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        // Cells are written as Excel shows them in the General and default date formats of an en-US machine.
        private static string FormatCell(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case DateTime date:
                    return date.TimeOfDay == TimeSpan.Zero
                        ? date.ToString("M/d/yyyy", CultureInfo.InvariantCulture)
                        : date.ToString("M/d/yyyy H:mm", CultureInfo.InvariantCulture);
                case bool flag: return flag ? "TRUE" : "FALSE";
                case double number: return number.ToString("G15", CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
