using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using IXVEVO.LT.Logger;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents.Report.Text;
using PdfColor = Infragistics.Documents.Graphics.Color;
using PdfFont = Infragistics.Documents.Graphics.Font;
using PdfBrush = Infragistics.Documents.Graphics.Brush;

namespace IXVEVO.PC.Web.UI.Export
{
	/// <summary>What the user chose to put in an exported report, with the pictures the export uses.</summary>
	[Serializable]
	public class ExportToPDFSettings
	{
		public ExportToPDFSettings()
		{
			IsTitlePage = true;
			IsTableOfContents = true;
			IsOverviewTab = true;
			SelectedTabs = new List<int>();
			SelectedWebParts = new List<string>();
			VisibleTabsArray = new Queue<string>();
		}

		public string ProjectName { get; set; }
		/// <summary>The logo's file (empty: no logo), and the site's own logo.</summary>
		public string LogoName { get; set; }
		public string DefaultLogo { get; set; }
		public string GreenArrowUp { get; set; }
		public string GreenArrowDown { get; set; }
		public string OrangeArrowUp { get; set; }
		public string OrangeArrowDown { get; set; }
		public string RedArrowUp { get; set; }
		public string RedArrowDown { get; set; }
		public bool IsTitlePage { get; set; }
		public bool IsTableOfContents { get; set; }
		public bool IsOverviewTab { get; set; }
		public bool IsTerminology { get; set; }
		public List<int> SelectedTabs { get; set; }
		public List<string> SelectedWebParts { get; set; }
		/// <summary>The report's tabs in the order the user shows them.</summary>
		public Queue<string> VisibleTabsArray { get; set; }
	}

	/// <summary>
	/// Base of the report exports: a document with an optional title page and table of contents, then the
	/// content group that the export fills, in the site's styles.
	/// </summary>
	public partial class ExportToPDFBase : IDisposable
	{
		protected static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ExportToPDFBase));
		protected static readonly Color RowColor = Color.White;
		protected static readonly Color AlternatingRowColor = Color.FromArgb(238, 242, 247);
		protected readonly Font _axisLabelStyleFont = new Font("Arial", 7);
		protected readonly Style normalStyle = new Style(new PdfFont("Helvetica", 9), new PdfBrush(new PdfColor(Color.Black)));
		protected readonly Style blueLargeStyle = new Style(new PdfFont("Helvetica", 16), new PdfBrush(new PdfColor(Color.FromArgb(0, 51, 102))));
		protected readonly Infragistics.Documents.Report.Report.Report ExportReport = new Infragistics.Documents.Report.Report.Report();
		protected ISection sectionContent;
		protected IGroup groupContent;
		protected WebPartCollection _webParts;

		public ExportToPDFBase(ExportToPDFSettings settings)
		{
			ExportReportSettings = settings;
		}

		public ExportToPDFSettings ExportReportSettings { get; private set; }

		public ExportToPDFSettings PDFReportSettings
		{
			get { return ExportReportSettings; }
		}

		public WebPartCollection ReportWebParts
		{
			get { return _webParts; }
		}

		public string Title { get; set; }
		public string Author { get; set; }
		public string Role { get; set; }
		public string Organization { get; set; }
		public string Summary { get; set; }
		public StringCollection Terminology { get; set; }

		/// <summary>What the report is (shown on its title page).</summary>
		public virtual string ReportContext
		{
			get { return ""; }
		}

		/// <summary>The document's title and author, and its section.</summary>
		protected void SetReportGeneralInfo()
		{
			ExportReport.Info.Title = Title;
			ExportReport.Info.Author = Author;
			sectionContent = ExportReport.AddSection();
		}

		/// <summary>The logo (when there is one), the title, what the report is and who wrote it, alone on the first page.</summary>
		protected void CreateTitlePage()
		{
			var titlePage = sectionContent.AddGroup();
			var logo = string.IsNullOrEmpty(ExportReportSettings.LogoName) ? ExportReportSettings.DefaultLogo : ExportReportSettings.LogoName;
			if (!string.IsNullOrEmpty(logo) && File.Exists(logo))
			{
				try
				{
					titlePage.AddImage(new Infragistics.Documents.Graphics.Image(logo));
				}
				catch (ArgumentException e)
				{
					_logger.Error("The logo is not a picture: " + logo, e);
				}
			}
			var title = titlePage.AddText();
			title.Style = blueLargeStyle;
			title.Margins.Top = 100;
			title.AddContent(Title);
			foreach (var line in new[] { ReportContext, Author, Role, Organization, DateTime.Now.ToString("yyyy-MM-dd") })
			{
				if (string.IsNullOrEmpty(line))
					continue;
				var text = titlePage.AddText();
				text.Style = normalStyle;
				text.Margins.Top = 8;
				text.AddContent(line);
			}
			titlePage.AddPageBreak();
		}

		/// <summary>The project and the date above the content.</summary>
		protected void CreateReportHeader()
		{
			var header = sectionContent.AddText();
			header.Style = normalStyle;
			header.Margins.Bottom = 10;
			header.AddContent(string.Format("{0} {1}", ExportReportSettings.ProjectName, DateTime.Now.ToString("yyyy-MM-dd")).Trim());
		}

		protected void CreateTableOfContents()
		{
			var title = groupContent.AddText();
			title.Style = blueLargeStyle;
			title.Margins.Bottom = 10;
			title.AddContent("Contents");
			groupContent.AddTableOfContents();
		}

		/// <summary>A heading of the content (the table of contents lists them).</summary>
		protected void AddHeader(string text)
		{
			var header = groupContent.AddText();
			header.Heading = TextHeading.H1;
			header.Style = blueLargeStyle;
			header.Margins.Bottom = 10;
			header.AddContent(text);
		}

		protected void AddSubHeader(string text)
		{
			var header = groupContent.AddText();
			header.Heading = TextHeading.H2;
			header.Style = normalStyle;
			header.Margins.Top = 15;
			header.Margins.Bottom = 5;
			header.AddContent(text);
		}

		/// <summary>A new cell of the row, with that share of the row's width.</summary>
		protected ITableCell GetCell(ITableRow row, double width)
		{
			var cell = row.AddCell();
			cell.Width = (float)width;
			return cell;
		}

		/// <summary>A new cell of the row on that background.</summary>
		protected ITableCell GetCell(ITableRow row, Color background)
		{
			var cell = GetCell(row, 1.0);
			cell.Background = new Background(new PdfColor(background));
			return cell;
		}

		public void Dispose()
		{
			_axisLabelStyleFont.Dispose();
		}
	}
}
