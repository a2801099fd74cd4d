// Stand-in for the report viewer's PDF and Excel rendering extensions: the prepared report's data written as a PDF through
// PDFsharp, and as an Excel 2003 XML workbook (one sheet a data source).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WebForms
{
	internal static class PdfRenderer
	{
		private const double Inch = 72;

		/// <summary>A page of the device info's size (letter when it names none), the heading, then each table's rows.</summary>
		public static byte[] Render(LocalReport report, string deviceInfo)
		{
			FileFontResolver.Register();
			double width = Size(deviceInfo, "PageWidth", 8.5), height = Size(deviceInfo, "PageHeight", 11), margin = Size(deviceInfo, "MarginLeft", 0.5);
			var document = new PdfDocument();
			document.Info.Title = report.DisplayName ?? "";
			var font = new XFont(FileFontResolver.Family, 9);
			var bold = new XFont(FileFontResolver.Family, 11);
			XGraphics g = null;
			double y = 0;
			Action newPage = () =>
			{
				if (g != null)
					g.Dispose();
				var page = document.AddPage();
				page.Width = XUnit.FromPoint(width);
				page.Height = XUnit.FromPoint(height);
				g = XGraphics.FromPdfPage(page);
				y = margin;
			};
			Action<string, XFont> line = (text, f) =>
			{
				if (g == null || y + 14 > height - margin)
					newPage();
				g.DrawString(text, f, XBrushes.Black, new XPoint(margin, y + 10));
				y += 14;
			};
			foreach (var heading in report.Heading())
				line(heading, bold);
			foreach (var source in report.DataSources.Where(s => s.Value != null))
			{
				line("", font);
				var columns = source.Value.Columns.Cast<DataColumn>().Select(c => c.Caption).ToList();
				var cell = (width - 2 * margin) / Math.Max(1, columns.Count);
				Action<IList<string>, XFont> row = (cells, f) =>
				{
					// A text wider than its cell goes on over more lines, as the viewer wraps it.
					var lines = cells.Select(c => Wrap(g, c, f, cell - 4)).ToList();
					var count = lines.Max(l => l.Count);
					if (g == null || y + 14 * count > height - margin)
						newPage();
					for (var i = 0; i < cells.Count; i++)
						for (var k = 0; k < lines[i].Count; k++)
							g.DrawString(lines[i][k], f, XBrushes.Black, new XPoint(margin + i * cell, y + 10 + 14 * k));
					y += 14 * count;
				};
				row(columns, bold);
				foreach (DataRow r in source.Value.Rows)
					row(ReportViewer.Cells(r).ToList(), font);
			}
			if (g == null)
				newPage();
			g.Dispose();
			using (var stream = new MemoryStream())
			{
				document.Save(stream, false);
				return stream.ToArray();
			}
		}

		/// <summary>The text's words in lines of the width; a word wider than that alone is cut to it.</summary>
		private static List<string> Wrap(XGraphics g, string text, XFont font, double width)
		{
			var lines = new List<string>();
			foreach (var word in (text ?? "").Split(' '))
			{
				if (lines.Count > 0 && g.MeasureString(lines[lines.Count - 1] + " " + word, font).Width <= width)
					lines[lines.Count - 1] += " " + word;
				else
					lines.Add(word);
			}
			return lines.Select(l => Fit(g, l, font, width)).ToList();
		}

		private static string Fit(XGraphics g, string text, XFont font, double width)
		{
			while (text.Length > 1 && g.MeasureString(text, font).Width > width)
				text = text.Substring(0, text.Length - 1);
			return text;
		}

		/// <summary>A size of the device info in points, e.g. &lt;PageWidth&gt;8.5in&lt;/PageWidth&gt;.</summary>
		private static double Size(string deviceInfo, string name, double inches)
		{
			if (!string.IsNullOrEmpty(deviceInfo))
			{
				var doc = new XmlDocument();
				doc.LoadXml(deviceInfo);
				var node = doc.DocumentElement.SelectSingleNode(name);
				double value;
				if (node != null && node.InnerText.Trim().EndsWith("in") && double.TryParse(node.InnerText.Trim().TrimEnd('n', 'i'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
					inches = value;
			}
			return inches * Inch;
		}
	}

	/// <summary>Loads PDFsharp and its dependencies from the site's bin/pdfsharp folder (see the project file).</summary>
	internal static class PdfAssemblies
	{
		private static bool _registered;

		public static void Register()
		{
			lock (typeof(PdfAssemblies))
			{
				if (_registered)
					return;
				_registered = true;
				var folder = Path.Combine(System.Web.HttpRuntime.BinDirectory ?? AppDomain.CurrentDomain.BaseDirectory, "pdfsharp");
				AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
				{
					var path = Path.Combine(folder, new System.Reflection.AssemblyName(args.Name).Name + ".dll");
					return File.Exists(path) ? System.Reflection.Assembly.LoadFrom(path) : null;
				};
			}
		}
	}

	/// <summary>PDFsharp finds no fonts of its own off Windows: every face is the TrueType file that the ReportFontFile setting names, else the first DejaVu or other TrueType font of the machine.</summary>
	internal class FileFontResolver : IFontResolver
	{
		public const string Family = "Report";
		private static readonly object Sync = new object();
		private static byte[] _font;

		public static void Register()
		{
			lock (Sync)
			{
				if (_font != null)
					return;
				var path = System.Configuration.ConfigurationManager.AppSettings["ReportFontFile"];
				if (string.IsNullOrEmpty(path) || !File.Exists(path))
					path = new[] { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) }
						.Where(d => !string.IsNullOrEmpty(d) && Directory.Exists(d))
						.SelectMany(d => Directory.GetFiles(d, "*.ttf", SearchOption.AllDirectories))
						.OrderBy(f => Path.GetFileName(f) == "DejaVuSans.ttf" ? 0 : Path.GetFileName(f).StartsWith("DejaVuSans") ? 1 : 2)
						.FirstOrDefault();
				if (path == null)
					throw new InvalidOperationException("No TrueType font found for the PDF; set ReportFontFile.");
				_font = File.ReadAllBytes(path);
				if (GlobalFontSettings.FontResolver == null)
					GlobalFontSettings.FontResolver = new FileFontResolver();
			}
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			return new FontResolverInfo(Family);
		}

		public byte[] GetFont(string faceName)
		{
			return _font;
		}
	}

	internal static class ExcelRenderer
	{
		/// <summary>An Excel 2003 XML workbook: a sheet a data source, the heading above its column names and rows.</summary>
		public static byte[] Render(LocalReport report)
		{
			var x = new StringBuilder();
			x.Append("<?xml version=\"1.0\"?><?mso-application progid=\"Excel.Sheet\"?>");
			x.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
			var sheets = report.DataSources.Where(s => s.Value != null).ToList();
			if (sheets.Count == 0)
				sheets.Add(new ReportDataSource("Report", new DataTable()));
			var names = new HashSet<string>();
			foreach (var source in sheets)
			{
				var name = new string((source.Name ?? "Sheet").Where(c => "[]:*?/\\".IndexOf(c) < 0).Take(31).ToArray());
				while (!names.Add(name))
					name = name.Substring(0, Math.Min(name.Length, 28)) + names.Count;
				x.AppendFormat("<Worksheet ss:Name=\"{0}\"><Table>", SecurityElement.Escape(name));
				foreach (var heading in report.Heading())
					x.Append(Row(new object[] { heading }));
				x.Append(Row(source.Value.Columns.Cast<DataColumn>().Select(c => (object)c.Caption)));
				foreach (DataRow r in source.Value.Rows)
					x.Append(Row(r.ItemArray));
				x.Append("</Table></Worksheet>");
			}
			x.Append("</Workbook>");
			return Encoding.UTF8.GetBytes(x.ToString());
		}

		private static string Row(IEnumerable<object> values)
		{
			var x = new StringBuilder("<Row>");
			foreach (var v in values)
			{
				var number = v is int || v is long || v is double || v is decimal || v is float;
				var text = v == null || v == DBNull.Value ? "" : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
				x.AppendFormat("<Cell><Data ss:Type=\"{0}\">{1}</Data></Cell>", number ? "Number" : "String", SecurityElement.Escape(text));
			}
			return x.Append("</Row>").ToString();
		}
	}
}
