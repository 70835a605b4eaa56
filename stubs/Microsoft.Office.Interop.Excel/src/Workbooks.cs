// Stand-in for Excel's Workbooks collection: Open reads the file's first worksheet with ExcelDataReader.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly List<Workbook> _open = new List<Workbook>();

        // Only the file name is used; the other Excel open options are accepted and ignored.
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var workbook = new Workbook(Filename);
            _open.Add(workbook);
            return workbook;
        }

        internal void Clear()
        {
            _open.Clear();
        }
    }
}
