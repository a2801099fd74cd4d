using Infragistics.Documents.Report.Table;

namespace IXVEVO.PC.Web.UI.Export
{
	public partial class ExportToPDFBase
	{
		/// <summary>A new cell of the row, as wide as the row's other cells.</summary>
		protected ITableCell GetCell(ITableRow row)
		{
			return GetCell(row, 1.0);
		}
	}
}
