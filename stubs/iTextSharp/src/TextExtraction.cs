// Stand-in for iTextSharp 5's text extraction (ITextExtractionStrategy, SimpleTextExtractionStrategy, TextRenderInfo, IContentOperator).
using System.Collections.Generic;
using System.Text;
using iTextSharp.text.pdf;

namespace iTextSharp.text.pdf.parser
{
    public interface ITextExtractionStrategy
    {
        void RenderText(TextRenderInfo renderInfo);

        string GetResultantText();
    }

    public interface IContentOperator
    {
        void Invoke(PdfContentStreamProcessor processor, PdfLiteral oper, List<PdfObject> operands);
    }

    /// <summary>One text-showing operation: its text and the baseline it starts on.</summary>
    public class TextRenderInfo
    {
        private readonly string _text;

        internal TextRenderInfo(string text, double baselineY)
        {
            _text = text;
            BaselineY = baselineY;
        }

        internal double BaselineY { get; }

        public string GetText()
        {
            return _text;
        }
    }

    /// <summary>Joins the shown text in content order, starting a new line when the baseline moves.</summary>
    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
        private readonly StringBuilder _result = new StringBuilder();
        private double? _lastBaselineY;

        public virtual void RenderText(TextRenderInfo renderInfo)
        {
            if (_lastBaselineY.HasValue && _lastBaselineY.Value != renderInfo.BaselineY)
                _result.Append('\n');
            _result.Append(renderInfo.GetText());
            _lastBaselineY = renderInfo.BaselineY;
        }

        public virtual string GetResultantText()
        {
            return _result.ToString();
        }
    }
}
