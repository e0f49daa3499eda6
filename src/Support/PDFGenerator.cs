using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace CalsaVel.Support
{
    /// <summary>
    /// Writes a PDF from an HTML template whose placeholders TemplateManager fills from a data
    /// object. The PDF holds the text of the HTML, one line per source line or br tag, in
    /// Helvetica on A4 pages.
    /// </summary>
    public class PDFGenerator
    {
        private const int LinesPerPage = 60;

        /// <summary>
        /// Setter injected template manager that fills the placeholders.
        /// </summary>
        public TemplateManager TemplateManager { get; set; }

        /// <summary>
        /// Sets content, size and contentType of _attachment to the PDF.
        /// </summary>
        public void createPDFWithTemplate(string _templateFileFullPath, object _dataObject, IAttachment _attachment)
        {
            string html = TemplateManager.ParseTemplate(File.ReadAllText(_templateFileFullPath), _dataObject);
            html = Regex.Replace(html, @"<(head|style|script)\b.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string text = HttpUtility.HtmlDecode(HtmlParserUtils.ReplaceBrTagByNewLine(HtmlParserUtils.StripHTML(html)));
            List<string> lines = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    lines.Add(line.Trim());
                }
            }
            _attachment.content = CreatePDF(lines);
            _attachment.size = _attachment.content.Length;
            _attachment.contentType = "application/pdf";
        }

        /// <summary>
        /// Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
        /// </summary>
        private static byte[] CreatePDF(List<string> _lines)
        {
            int pageCount = Math.Max(1, (_lines.Count + LinesPerPage - 1) / LinesPerPage);
            List<string> objects = new List<string>();
            StringBuilder kids = new StringBuilder();
            for (int page = 0; page < pageCount; page++)
            {
                kids.Append(4 + 2 * page).Append(" 0 R ");
            }
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [ " + kids + "] /Count " + pageCount + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int page = 0; page < pageCount; page++)
            {
                StringBuilder content = new StringBuilder("BT /F1 10 Tf 13 TL 50 800 Td\n");
                for (int i = page * LinesPerPage; i < Math.Min(_lines.Count, (page + 1) * LinesPerPage); i++)
                {
                    content.Append('(').Append(_lines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * page) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            // Windows-1252 writes one byte per character, so string lengths are byte counts.
            Encoding encoding = Encoding.GetEncoding(1252);
            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> write = _s => { byte[] bytes = encoding.GetBytes(_s); pdf.Write(bytes, 0, bytes.Length); };
            write("%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Position;
            write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                write(offset.ToString("D10") + " 00000 n \n");
            }
            write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }
    }
}
