/*
 * Builds throwaway input files for the audit tests by hand, with no spreadsheet or PDF library: a
 * fresh temp folder, a minimal one-sheet xlsx package, and a one-page tagged PDF. Each writer
 * assembles its whole content as a string first, then writes it out in one step. For the PDF, that
 * string also gives the byte offsets the cross-reference table needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace DaldaFen.AldaRex.Tests.Audit
{
    /// <summary>Writes the small audit files the tests read: a one-sheet xlsx and a tagged PDF.</summary>
    static class AuditFiles
    {
        public static string NewFolder()
        {
            // The GUID in "N" format (32 hex digits, no hyphens) keeps each call's folder
            // distinct; nothing here deletes it afterwards.
            var folder = Path.Combine(Path.GetTempPath(), "audit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Strings become inline strings, numbers number cells.</summary>
        public static void WriteXlsx(string path, params object[][] rows)
        {
            var sheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                sheet.Append($"<row r=\"{r + 1}\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // The column letter comes from the cell index and the row number is 1-based,
                    // so row 0, cell 1 gives "B1".
                    var cell = $"{(char)('A' + c)}{r + 1}";
                    // Inline strings avoid a shared-strings part, and XML special characters in
                    // the text are escaped; other values use the invariant culture, so 1.5 is
                    // written as "1.5" under any locale.
                    sheet.Append(rows[r][c] is string s
                        ? $"<c r=\"{cell}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape(s)}</t></is></c>"
                        : $"<c r=\"{cell}\"><v>{Convert.ToString(rows[r][c], System.Globalization.CultureInfo.InvariantCulture)}</v></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // These are the fewest parts a reader needs: content types, the package relationship
            // to the workbook, the workbook naming Sheet1 with rId1, and the workbook relationship
            // that resolves rId1 to the sheet.
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{rel}\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = sheet.ToString()
            };
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var part in parts)
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                        writer.Write(part.Value);
        }

        /// <summary>One page, each cell its own marked-content block (BDC ... EMC), one row per line.</summary>
        public static void WriteTaggedPdf(string path, params string[][] rows)
        {
            var content = new StringBuilder();
            int mcid = 0;
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Backslashes are doubled before the parentheses are escaped; in the other
                    // order, the backslashes added for the parentheses would be doubled as well.
                    var text = rows[r][c].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                    // MCID counts across the whole page, not per row. Each column is 62 points to
                    // the right and each row 12 points lower, so row 1, cell 2 starts at 144 788
                    // in 5-point F1.
                    content.Append($"/TD <</MCID {mcid++}>> BDC BT /F1 5 Tf {20 + c * 62} {800 - r * 12} Td ({text}) Tj ET EMC\n");
                }

            // Object numbers are the array index plus one, which the references rely on: 2 is the
            // page tree, 3 the page, 4 the content stream and 5 the font.
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /MarkInfo << /Marked true >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                $"<< /Length {content.Length} >>\nstream\n{content}endstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var pdf = new StringBuilder("%PDF-1.7\n");
            var offsets = new List<int>();
            // The text is ASCII, one byte per character, so the builder's length at each object's
            // start is that object's byte offset for the xref table.
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the free list head with generation 65535, and /Size counts it, hence
            // objects.Length + 1. Every entry is exactly 20 bytes.
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            pdf.Append(string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
            // startxref gives the offset of the "xref" keyword, recorded before the table was
            // appended.
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(pdf.ToString()));
        }
    }
}
