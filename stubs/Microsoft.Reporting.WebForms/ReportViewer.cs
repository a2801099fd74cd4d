// Stand-in for the report viewer control (Microsoft.Reporting.WebForms), written from how the report pages call it: a plain
// renderer. A local report holds the data sources and parameters that the reporting service prepared; the viewer shows
// each data source as an HTML table, and Render writes the same data as PDF (through PDFsharp) or as an Excel workbook.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
	public class ReportDataSource
	{
		public ReportDataSource() { }

		public ReportDataSource(string name, DataTable value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }
		public DataTable Value { get; set; }
	}

	public class ReportParameter
	{
		public ReportParameter(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public string Value { get; private set; }
	}

	public class Warning
	{
		public string Message { get; set; }
	}

	public class LocalReport
	{
		private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

		public LocalReport()
		{
			DataSources = new Collection<ReportDataSource>();
		}

		public string DisplayName { get; set; }
		public string ReportPath { get; set; }
		public bool EnableHyperlinks { get; set; }
		public Collection<ReportDataSource> DataSources { get; private set; }

		/// <summary>True once Refresh has marked the prepared report as ready to show.</summary>
		public bool IsReady { get; private set; }

		public void SetParameters(IEnumerable<ReportParameter> parameters)
		{
			foreach (var p in parameters)
				_parameters[p.Name] = p.Value;
		}

		public string GetParameter(string name)
		{
			string value;
			return _parameters.TryGetValue(name, out value) ? value : null;
		}

		public void Refresh()
		{
			IsReady = true;
		}

		/// <summary>"PDF" or "EXCEL": the report's title, its parameters and each data source as a table.</summary>
		public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
		{
			encoding = null;
			streams = new string[0];
			warnings = new Warning[0];
			switch ((format ?? "").ToUpperInvariant())
			{
				case "PDF":
					mimeType = "application/pdf";
					fileNameExtension = "pdf";
					PdfAssemblies.Register();
					return RenderPdf(deviceInfo);
				case "EXCEL":
					mimeType = "application/vnd.ms-excel";
					fileNameExtension = "xls";
					return ExcelRenderer.Render(this);
				default:
					throw new NotSupportedException(string.Format("The rendering extension \"{0}\" is not supported.", format));
			}
		}

		/// <summary>Apart from Render, so that PDFsharp's assemblies are asked for only once PdfAssemblies can find them.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private byte[] RenderPdf(string deviceInfo)
		{
			return PdfRenderer.Render(this, deviceInfo);
		}

		/// <summary>The lines shown above the tables: the title and the parameters other than it.</summary>
		internal IEnumerable<string> Heading()
		{
			if (!string.IsNullOrEmpty(DisplayName))
				yield return DisplayName;
			foreach (var p in _parameters.Where(p => !string.IsNullOrEmpty(p.Value)))
				yield return p.Key + ": " + p.Value;
		}
	}

	public enum ProcessingMode { Local, Remote }

	/// <summary>Shows the local report: its title and parameters, then each data source as a table.</summary>
	public class ReportViewer : WebControl
	{
		private readonly LocalReport _localReport = new LocalReport();

		public LocalReport LocalReport
		{
			get { return _localReport; }
		}

		public ProcessingMode ProcessingMode { get; set; }
		public bool ShowToolBar { get; set; }
		public bool AsyncRendering { get; set; }

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		protected override void RenderContents(HtmlTextWriter w)
		{
			if (!_localReport.IsReady)
				return;
			foreach (var line in _localReport.Heading())
			{
				w.RenderBeginTag(HtmlTextWriterTag.P);
				w.WriteEncodedText(line);
				w.RenderEndTag();
			}
			foreach (var source in _localReport.DataSources.Where(s => s.Value != null))
			{
				w.AddAttribute("data-source", source.Name);
				w.RenderBeginTag(HtmlTextWriterTag.Table);
				w.RenderBeginTag(HtmlTextWriterTag.Tr);
				foreach (DataColumn column in source.Value.Columns)
				{
					w.RenderBeginTag(HtmlTextWriterTag.Th);
					w.WriteEncodedText(column.Caption);
					w.RenderEndTag();
				}
				w.RenderEndTag();
				foreach (DataRow row in source.Value.Rows)
				{
					w.RenderBeginTag(HtmlTextWriterTag.Tr);
					foreach (var cell in Cells(row))
					{
						w.RenderBeginTag(HtmlTextWriterTag.Td);
						w.WriteEncodedText(cell);
						w.RenderEndTag();
					}
					w.RenderEndTag();
				}
				w.RenderEndTag();
			}
		}

		internal static IEnumerable<string> Cells(DataRow row)
		{
			return row.ItemArray.Select(v => v == null || v == DBNull.Value ? "" : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
