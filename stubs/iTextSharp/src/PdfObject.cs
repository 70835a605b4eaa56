// Stand-in for iTextSharp 5's PdfObject and PdfLiteral: content operators and their operands as written in the content stream.
namespace iTextSharp.text.pdf
{
    public class PdfObject
    {
    }

    public class PdfLiteral : PdfObject
    {
        private readonly string _text;

        public PdfLiteral(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
