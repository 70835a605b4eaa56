// Stand-in for iTextSharp 5's PdfContentStreamProcessor and PdfTextExtractor: walks a page's content with PdfPig.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Graphics.Operations;
using iTextSharp.text.pdf;

namespace iTextSharp.text.pdf.parser
{
    public class PdfContentStreamProcessor
    {
        private static readonly HashSet<string> TextShowingOperators = new HashSet<string> { "Tj", "TJ", "'", "\"" };

        private readonly ITextExtractionStrategy _strategy;
        private readonly Dictionary<string, IContentOperator> _operators = new Dictionary<string, IContentOperator>();

        public PdfContentStreamProcessor(ITextExtractionStrategy strategy)
        {
            _strategy = strategy;
        }

        public IContentOperator RegisterContentOperator(string operatorString, IContentOperator contentOperator)
        {
            _operators.TryGetValue(operatorString, out var previous);
            _operators[operatorString] = contentOperator;
            return previous;
        }

        /// <summary>
        /// Goes through the page's operations in content order: each text-showing operation hands its text to the
        /// strategy, each registered operator is invoked with its operands.
        /// </summary>
        internal void ProcessContent(Page page)
        {
            // PdfPig numbers the text-showing operations of a page from 1 and marks each letter with the number of
            // the operation that drew it.
            var lettersBySequence = page.Letters.GroupBy(l => l.TextSequence).ToDictionary(g => g.Key, g => g.ToList());
            int sequence = 0;
            foreach (IGraphicsStateOperation operation in page.Operations)
            {
                if (TextShowingOperators.Contains(operation.Operator))
                {
                    sequence++;
                    if (lettersBySequence.TryGetValue(sequence, out var letters))
                    {
                        var text = string.Concat(letters.Select(l => l.Value));
                        _strategy.RenderText(new TextRenderInfo(text, letters[0].StartBaseLine.Y));
                    }
                }

                if (_operators.TryGetValue(operation.Operator, out var contentOperator))
                    contentOperator.Invoke(this, new PdfLiteral(operation.Operator), GetOperands(operation));
            }
        }

        // The operands are handed on as one literal holding their content-stream text.
        private static List<PdfObject> GetOperands(IGraphicsStateOperation operation)
        {
            string written;
            using (var stream = new MemoryStream())
            {
                operation.Write(stream);
                written = Encoding.ASCII.GetString(stream.ToArray()).Trim();
            }

            var operands = written.EndsWith(operation.Operator)
                ? written.Substring(0, written.Length - operation.Operator.Length).Trim()
                : written;
            var result = new List<PdfObject>();
            if (operands.Length > 0)
                result.Add(new PdfLiteral(operands));
            return result;
        }
    }

    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy,
            IDictionary<string, IContentOperator> additionalContentOperators)
        {
            var processor = new PdfContentStreamProcessor(strategy);
            foreach (var entry in additionalContentOperators)
                processor.RegisterContentOperator(entry.Key, entry.Value);
            processor.ProcessContent(reader.Document.GetPage(pageNumber));
            return strategy.GetResultantText();
        }
    }
}
