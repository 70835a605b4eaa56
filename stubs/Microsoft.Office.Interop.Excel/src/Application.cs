// Stand-in for Excel's COM Application (Microsoft.Office.Interop.Excel): no Excel here, workbooks are read with ExcelDataReader.
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        static Application()
        {
            // ExcelDataReader decodes legacy code pages, which .NET Core only has through this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
            Workbooks.Clear();
        }
    }

    public class ApplicationClass : Application
    {
    }

    public enum XlFileFormat
    {
        xlCSV = 6
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }
}
