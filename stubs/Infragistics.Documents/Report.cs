// Stand-in for the Infragistics document library, written from how the production-analysis PDF export calls it: a
// report of sections, groups, texts, tables and images that it publishes as a real, simple PDF (Helvetica text, tables
// as lines of cells, images as RGB pictures). PDFsharp, which does this work, does not support the site's .NET 4.5.2.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Infragistics.Documents.Graphics
{
    public struct Color
    {
        public Color(System.Drawing.Color color) : this(color.A, color.R, color.G, color.B)
        {
        }

        public Color(byte a, byte r, byte g, byte b) : this()
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
    }

    public class Pen
    {
        public Pen(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public static class Pens
    {
        public static readonly Pen Black = new Pen(new Color(255, 0, 0, 0));
    }

    public enum ImageConverters { RGB }

    public enum ImageCompressors { None, JPEG }

    public class ImagePreferences
    {
        /// <summary>
        /// Converter and Compressor are never read in this stub, which always embeds images as
        /// Flate-compressed RGB pixels, unlike Infragistics, which applies the chosen converter and
        /// compressor, JPEG included.
        /// </summary>
        public ImageConverters Converter { get; set; }
        public ImageCompressors Compressor { get; set; }
    }

    /// <summary>A picture read from a stream (any format System.Drawing reads).</summary>
    public class Image
    {
        private readonly ImagePreferences _preferences = new ImagePreferences();

        public Image(Stream stream)
        {
            stream.Position = 0;
            Bitmap = new System.Drawing.Bitmap(stream);
        }

        public Image(string path)
        {
            Bitmap = new System.Drawing.Bitmap(path);
        }

        public ImagePreferences Preferences { get { return _preferences; } }

        internal System.Drawing.Bitmap Bitmap { get; private set; }
    }

    public class Font
    {
        public Font(string name, float size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; private set; }
        public float Size { get; private set; }
        public bool Bold { get; set; }
    }

    public class Brush
    {
        public Brush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}

namespace Infragistics.Documents.Report
{
    using Infragistics.Documents.Graphics;
    using Infragistics.Documents.Report.Table;
    using Infragistics.Documents.Report.Text;

    public enum FileFormat { PDF }

    public enum Alignment { Left, Center, Right, Top, Middle, Bottom }

    public class ContentAlignment
    {
        public Alignment Horizontal { get; set; }
        public Alignment Vertical { get; set; }
    }

    public class Margins
    {
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Left { get; set; }
        public float Right { get; set; }
    }

    public class Background
    {
        public Background(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public class Borders
    {
        public Borders(Pen pen)
        {
            Pen = pen;
        }

        public Pen Pen { get; private set; }
    }

    public class FixedHeight
    {
        public FixedHeight(float value)
        {
            Value = value;
        }

        public float Value { get; private set; }
    }

    /// <summary>Something a group holds, in order.</summary>
    public abstract class Element
    {
        private readonly Margins _margins = new Margins();

        public Margins Margins { get { return _margins; } }
    }

    public interface IImage
    {
        Margins Margins { get; }
    }

    internal class ImageElement : Element, IImage
    {
        public Image Image { get; set; }
    }

    internal class PageBreakElement : Element
    {
    }

    /// <summary>A list of the document's top headings, filled in when the report is published.</summary>
    public interface ITableOfContents
    {
        Margins Margins { get; }
    }

    internal class TableOfContentsElement : Element, ITableOfContents
    {
    }

    public interface IGroup
    {
        IText AddText();
        ITable AddTable();
        IImage AddImage(Image image);
        IGroup AddGroup();
        ITableOfContents AddTableOfContents();
        void AddPageBreak();
    }

    internal class Group : Element, IGroup
    {
        public readonly List<Element> Elements = new List<Element>();

        public IText AddText()
        {
            return Add(new TextElement());
        }

        public ITable AddTable()
        {
            return Add(new TableElement());
        }

        public IImage AddImage(Image image)
        {
            return Add(new ImageElement { Image = image });
        }

        public IGroup AddGroup()
        {
            return Add(new Group());
        }

        public ITableOfContents AddTableOfContents()
        {
            return Add(new TableOfContentsElement());
        }

        public void AddPageBreak()
        {
            Elements.Add(new PageBreakElement());
        }

        private T Add<T>(T element) where T : Element
        {
            Elements.Add(element);
            return element;
        }
    }

    public interface ISection
    {
        IGroup AddGroup();
        IText AddText();
        ITable AddTable();
        IImage AddImage(Image image);
        void AddPageBreak();
    }

    internal class SectionElement : Group, ISection
    {
    }
}

namespace Infragistics.Documents.Report.Report
{
    using Infragistics.Documents.Report.Document;

    /// <summary>A document of sections, each starting on a new page.</summary>
    public class Report
    {
        private readonly List<SectionElement> _sections = new List<SectionElement>();
        private readonly DocumentInfo _info = new DocumentInfo();

        public DocumentInfo Info { get { return _info; } }

        public ISection AddSection()
        {
            var section = new SectionElement();
            _sections.Add(section);
            return section;
        }

        /// <summary>
        /// The format argument is ignored and the output is always PDF, unlike Infragistics, whose
        /// Publish also writes XPS when asked.
        /// </summary>
        public void Publish(Stream stream, FileFormat format)
        {
            new PdfWriter().Write(_sections, _info, stream);
        }
    }
}

namespace Infragistics.Documents.Report.Document
{
    public class DocumentInfo
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
    }
}

namespace Infragistics.Documents.Report.Text
{
    using Infragistics.Documents.Graphics;

    public enum TextHeading { None, H1, H2, H3 }

    public class TextAlignment : ContentAlignment
    {
        public static TextAlignment Center
        {
            get { return new TextAlignment { Horizontal = Alignment.Center }; }
        }

        public static TextAlignment Left
        {
            get { return new TextAlignment { Horizontal = Alignment.Left }; }
        }
    }

    /// <summary>A text style: font and colour.</summary>
    public class Style
    {
        public Style(Font font, Brush brush)
        {
            Font = font;
            Brush = brush;
        }

        public Font Font { get; set; }
        public Brush Brush { get; set; }
    }

    public interface IText
    {
        Style Style { get; set; }
        TextAlignment Alignment { get; set; }
        TextHeading Heading { get; set; }
        Margins Margins { get; }
        void AddContent(string text);
        void AddLineBreak();
    }

    internal class TextElement : Element, IText
    {
        private readonly StringBuilder _content = new StringBuilder();
        private TextAlignment _alignment = new TextAlignment();

        public Style Style { get; set; }
        /// <summary>
        /// Alignment and the style's font name and brush are stored but never read during layout,
        /// so every line is written left-aligned in black Helvetica and only the font size comes
        /// from the style, unlike Infragistics, which aligns the text and uses the style's font and
        /// colour.
        /// </summary>
        public TextAlignment Alignment { get { return _alignment; } set { _alignment = value ?? new TextAlignment(); } }
        public TextHeading Heading { get; set; }

        public string Content { get { return _content.ToString(); } }

        public void AddContent(string text)
        {
            _content.Append(text);
        }

        public void AddLineBreak()
        {
            _content.Append('\n');
        }
    }
}

namespace Infragistics.Documents.Report.Table
{
    using Infragistics.Documents.Report.Text;

    public partial interface ITableCell
    {
        Background Background { get; set; }
        Borders Borders { get; set; }
        ContentAlignment Alignment { get; }
        /// <summary>The cell's share of its row's width.</summary>
        float Width { get; set; }
        IText AddText();
    }

    public interface ITableRow
    {
        ITableCell AddCell();
    }

    public interface ITableHeader
    {
        FixedHeight Height { get; set; }
        bool Repeat { get; set; }
        ITableCell AddCell();
    }

    public partial interface ITable
    {
        Borders Borders { get; set; }
        Margins Margins { get; }
        ITableHeader Header { get; }
        ITableRow AddRow();
    }

    internal partial class TableCell : ITableCell
    {
        private readonly ContentAlignment _alignment = new ContentAlignment();

        public TableCell()
        {
            Width = 1;
        }

        public readonly List<TextElement> Texts = new List<TextElement>();
        public Background Background { get; set; }
        public Borders Borders { get; set; }
        public ContentAlignment Alignment { get { return _alignment; } }
        public float Width { get; set; }

        public IText AddText()
        {
            var text = new TextElement();
            Texts.Add(text);
            return text;
        }
    }

    internal class TableRow : ITableRow, ITableHeader
    {
        public readonly List<TableCell> Cells = new List<TableCell>();
        public FixedHeight Height { get; set; }
        /// <summary>
        /// Height and Repeat are stored but never read, so the header is written once, at the
        /// table's start and with an ordinary row's height, unlike Infragistics, which honours the
        /// fixed height and repeats a Repeat header on each page the table crosses.
        /// </summary>
        public bool Repeat { get; set; }

        public ITableCell AddCell()
        {
            var cell = new TableCell();
            Cells.Add(cell);
            return cell;
        }
    }

    internal partial class TableElement : Element, ITable
    {
        private readonly TableRow _header = new TableRow();

        public readonly List<TableRow> Rows = new List<TableRow>();
        /// <summary>
        /// Table and cell borders are kept but never drawn in this stub, unlike Infragistics, which
        /// strokes them with their pen.
        /// </summary>
        public Borders Borders { get; set; }
        public ITableHeader Header { get { return _header; } }

        public ITableRow AddRow()
        {
            var row = new TableRow();
            Rows.Add(row);
            return row;
        }

        /// <summary>The header (when it has cells) and the rows.</summary>
        public IEnumerable<TableRow> AllRows
        {
            get { return (_header.Cells.Count > 0 ? new[] { _header } : new TableRow[0]).Concat(Rows); }
        }
    }
}

namespace Infragistics.Documents.Report
{
    using Infragistics.Documents.Report.Document;
    using Infragistics.Documents.Report.Table;
    using Infragistics.Documents.Report.Text;

    /// <summary>Lays the sections out on A4 pages, top to bottom, and writes them as PDF 1.4.</summary>
    internal class PdfWriter
    {
        private const float PageWidth = 595, PageHeight = 842, Margin = 40;
        private readonly List<StringBuilder> _pages = new List<StringBuilder>();
        private readonly List<List<int>> _pageImages = new List<List<int>>();
        private readonly List<byte[]> _imageObjects = new List<byte[]>();
        private float _y;

        private List<string> _headings;

        public void Write(IEnumerable<SectionElement> sections, DocumentInfo info, Stream stream)
        {
            _headings = sections.SelectMany(Headings).ToList();
            foreach (var section in sections)
            {
                NewPage();
                WriteGroup(section);
            }
            if (_pages.Count == 0)
                NewPage();
            WritePdf(info, stream);
        }

        private static IEnumerable<string> Headings(Group group)
        {
            foreach (var element in group.Elements)
            {
                var text = element as TextElement;
                if (text != null && text.Heading == TextHeading.H1)
                    yield return text.Content;
                if (element is Group)
                    foreach (var heading in Headings((Group)element))
                        yield return heading;
            }
        }

        private StringBuilder Page { get { return _pages[_pages.Count - 1]; } }

        private void NewPage()
        {
            _pages.Add(new StringBuilder());
            _pageImages.Add(new List<int>());
            _y = PageHeight - Margin;
        }

        private void Need(float height)
        {
            if (_y - height < Margin)
                NewPage();
        }

        private void WriteGroup(Group group)
        {
            foreach (var element in group.Elements)
            {
                // Only an element's Top and Bottom margins move the layout; Left and Right are
                // ignored in this stub, unlike Infragistics, which also indents the element by
                // them.
                _y -= element.Margins.Top;
                if (element is PageBreakElement)
                    NewPage();
                else if (element is Group)
                    WriteGroup((Group)element);
                else if (element is TextElement)
                    WriteText((TextElement)element, Margin, PageWidth - 2 * Margin);
                else if (element is TableElement)
                    WriteTable((TableElement)element);
                else if (element is ImageElement)
                    WriteImage(((ImageElement)element).Image);
                else if (element is TableOfContentsElement)
                    foreach (var heading in _headings)
                    {
                        var entry = new TextElement();
                        entry.AddContent(heading);
                        WriteText(entry, Margin + 10, PageWidth - 2 * Margin - 10);
                    }
                _y -= element.Margins.Bottom;
            }
        }

        private static float FontSize(TextElement text)
        {
            if (text.Heading == TextHeading.H1)
                return 18;
            if (text.Heading != TextHeading.None)
                return 14;
            return text.Style != null && text.Style.Font != null ? text.Style.Font.Size : 10;
        }

        /// <summary>Writes the text in lines that fit the width (Helvetica: about half the font size a character).</summary>
        private void WriteText(TextElement text, float x, float width)
        {
            var size = FontSize(text);
            // Lines break after a fixed number of characters derived from the width, even mid-word
            // (size 10 over the 515-point body gives 515 / 5 = 103), unlike Infragistics, which
            // breaks between words using the font's metrics.
            foreach (var line in Wrap(text.Content, (int)Math.Max(1, width / (size * 0.5f))))
            {
                Need(size * 1.3f);
                _y -= size * 1.3f;
                Page.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n", size, x, _y, Escape(line));
            }
        }

        private static IEnumerable<string> Wrap(string text, int chars)
        {
            foreach (var paragraph in (text ?? "").Split('\n'))
            {
                var rest = paragraph;
                do
                {
                    var take = Math.Min(chars, rest.Length);
                    yield return rest.Substring(0, take);
                    rest = rest.Substring(take);
                } while (rest.Length > 0);
            }
        }

        /// <summary>Each row is a line of cells whose widths follow their shares of the row.</summary>
        private void WriteTable(TableElement table)
        {
            foreach (var row in table.AllRows)
            {
                var total = row.Cells.Sum(c => c.Width);
                var size = 9f;
                Need(size * 1.6f);
                _y -= size * 1.6f;
                var x = Margin;
                foreach (var cell in row.Cells)
                {
                    var width = (PageWidth - 2 * Margin) * (total == 0 ? 1 : cell.Width / total);
                    if (cell.Background != null)
                    {
                        var c = cell.Background.Color;
                        Page.AppendFormat(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg {3:0.##} {4:0.##} {5:0.##} {6:0.##} re f 0 g\n",
                            c.R / 255f, c.G / 255f, c.B / 255f, x, _y - 3, width, size * 1.6f);
                    }
                    var content = string.Join(" ", cell.Texts.Select(t => t.Content));
                    var chars = (int)Math.Max(1, width / (size * 0.5f));
                    // Text longer than the cell is cut off, not wrapped (a cell with half the
                    // row's width at size 9 keeps 257.5 / 4.5 = 57 characters), unlike
                    // Infragistics, which wraps cell text and makes the row taller.
                    if (content.Length > chars)
                        content = content.Substring(0, chars);
                    Page.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n", size, x + 2, _y, Escape(content));
                    x += width;
                }
            }
        }

        private void WriteImage(Graphics.Image image)
        {
            var bitmap = image.Bitmap;
            var width = Math.Min(PageWidth - 2 * Margin, bitmap.Width);
            var height = bitmap.Height * width / bitmap.Width;
            Need(height);
            _y -= height;
            var rgb = new byte[bitmap.Width * bitmap.Height * 3];
            for (var row = 0; row < bitmap.Height; row++)
                for (var column = 0; column < bitmap.Width; column++)
                {
                    var pixel = bitmap.GetPixel(column, row);
                    var i = (row * bitmap.Width + column) * 3;
                    rgb[i] = pixel.R;
                    rgb[i + 1] = pixel.G;
                    rgb[i + 2] = pixel.B;
                }
            var data = Zlib(rgb);
            var header = Encoding.ASCII.GetBytes(string.Format("<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length {2} >>\nstream\n",
                bitmap.Width, bitmap.Height, data.Length));
            _imageObjects.Add(header.Concat(data).Concat(Encoding.ASCII.GetBytes("\nendstream")).ToArray());
            var name = _imageObjects.Count;
            _pageImages[_pageImages.Count - 1].Add(name);
            Page.AppendFormat(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm /Im{4} Do Q\n", width, height, Margin, _y, name);
        }

        /// <summary>Deflate data in the zlib wrapping that PDF's FlateDecode reads.</summary>
        private static byte[] Zlib(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
                    deflate.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                foreach (var value in data)
                {
                    a = (a + value) % 65521;
                    b = (b + a) % 65521;
                }
                var adler = (b << 16) | a;
                output.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                return output.ToArray();
            }
        }

        private static string Escape(string text)
        {
            var builder = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                    builder.Append('\\').Append(c);
                else if (c < 32 || c > 126)
                    builder.Append('?');
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }

        private void WritePdf(DocumentInfo info, Stream stream)
        {
            // objects: 1 catalog, 2 pages, 3 font, 4 info, then each page and its content, then the images
            var objects = new List<byte[]>();
            var firstPage = 5;
            var firstImage = firstPage + _pages.Count * 2;
            var kids = string.Join(" ", Enumerable.Range(0, _pages.Count).Select(i => (firstPage + 2 * i) + " 0 R"));
            objects.Add(Ascii("<< /Type /Catalog /Pages 2 0 R >>"));
            objects.Add(Ascii(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, _pages.Count)));
            objects.Add(Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            // Subject is not written into the document information here, unlike Infragistics,
            // which records it with the title and author.
            objects.Add(Ascii(string.Format("<< /Title ({0}) /Author ({1}) /Producer (report stand-in) >>", Escape(info.Title ?? ""), Escape(info.Author ?? ""))));
            for (var i = 0; i < _pages.Count; i++)
            {
                var images = string.Join(" ", _pageImages[i].Select(n => string.Format("/Im{0} {1} 0 R", n, firstImage + n - 1)));
                objects.Add(Ascii(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> /XObject << {2} >> >> /Contents {3} 0 R >>",
                    PageWidth, PageHeight, images, firstPage + 2 * i + 1)));
                var content = Ascii(_pages[i].ToString());
                objects.Add(Ascii(string.Format("<< /Length {0} >>\nstream\n", content.Length)).Concat(content).Concat(Ascii("\nendstream")).ToArray());
            }
            objects.AddRange(_imageObjects);

            var offsets = new List<long>();
            var header = Ascii("%PDF-1.4\n");
            stream.Write(header, 0, header.Length);
            long position = header.Length;
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(position);
                var body = Ascii((i + 1) + " 0 obj\n").Concat(objects[i]).Concat(Ascii("\nendobj\n")).ToArray();
                stream.Write(body, 0, body.Length);
                position += body.Length;
            }
            var xref = new StringBuilder();
            xref.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (var offset in offsets)
                xref.AppendFormat("{0:0000000000} 00000 n \n", offset);
            xref.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R /Info 4 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, position);
            var tail = Ascii(xref.ToString());
            stream.Write(tail, 0, tail.Length);
        }

        private static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }
    }
}
