// Stand-in for DevExpress.Xpf.Grid.TableView: the rows of ItemsSource exported to an .xlsx workbook (one sheet, a header row of column names); the grid itself is not rebuilt.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class TableView : Control
    {
        /// <summary>
        /// DevExpress keeps ItemsSource on GridControl rather than on the view; this stub gives the
        /// view its own data list, which ExportToXlsx reads directly.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(TableView));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public void ExportToXlsx(string filePath)
        {
            object[] rows = ItemsSource?.Cast<object>().ToArray() ?? new object[0];
            // Columns come from the first row's public, non-indexed properties whose type, or
            // Nullable underlying type, IsCellType accepts, in reflection order, with the property
            // name as header; DevExpress instead exports the grid's own columns and captions. No
            // rows gives no columns, so the sheet holds one empty row.
            PropertyInfo[] columns = rows.FirstOrDefault()?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.GetIndexParameters().Length == 0 && IsCellType(x.PropertyType)).ToArray() ?? new PropertyInfo[0];

            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                + "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            sheet.Append(Row(columns.Select(x => (object)x.Name)));
            foreach (object row in rows)
                sheet.Append(Row(columns.Select(x => x.GetValue(row))));
            sheet.Append("</sheetData></worksheet>");

            File.Delete(filePath);
            using (var archive = ZipFile.Open(filePath, ZipArchiveMode.Create))
            {
                Add(archive, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Add(archive, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Add(archive, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" "
                    + "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(archive, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Add(archive, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }

        static bool IsCellType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        static string Row(System.Collections.Generic.IEnumerable<object> values)
        {
            var row = new StringBuilder("<row>");
            foreach (object value in values)
            {
                // Null gives an empty cell, and bools, enums, chars and dates become inline text;
                // other values, such as a decimal 1234.5, go into value cells. All of it is
                // written with invariant formatting, so no date or number formats reach the file,
                // unlike a DevExpress export of a formatted grid.
                if (value == null)
                    row.Append("<c/>");
                else if (value is bool || value is Enum || value is string || value is char || value is DateTime)
                    row.Append("<c t=\"inlineStr\"><is><t>").Append(SecurityElement.Escape(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))).Append("</t></is></c>");
                else
                    row.Append("<c><v>").Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)).Append("</v></c>");
            }
            return row.Append("</row>").ToString();
        }

        static void Add(ZipArchive archive, string name, string xml)
        {
            using (var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write(xml);
        }
    }
}
