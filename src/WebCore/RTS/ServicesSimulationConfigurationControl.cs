/*
 * Builds a table with one row per entry in the presenter's Services list, showing its project,
 * name and server, with a drop-down of the three modes set to the service's current mode. Each
 * drop-down's ID is "Mode" plus the service's index, so "Mode0", "Mode1" and so on. UpdateData
 * finds each drop-down by that ID and passes its selected value for the service at the same index.
 * Services must therefore have the same order and count when UpdateData runs as when the rows were
 * built.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest.SEV;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>The simulated services of a test: one row each (project, service, server) with its simulation mode; UpdateData hands the posted modes to the presenter.</summary>
	public class ServicesSimulationConfigurationControl : CompositeControl
	{
		private static readonly string[] Modes = { "Simulate", "Learn", "StandBy" };
		private ServicesSimulationPresenter _presenter;

		/// <summary>Setting it builds the rows, so the modes posted back reach them.</summary>
		public ServicesSimulationPresenter Presenter
		{
			get { return _presenter; }
			set
			{
				_presenter = value;
				// Clearing the flag makes EnsureChildControls run CreateChildControls again, so
				// rows already built for an earlier presenter or for none are replaced.
				ChildControlsCreated = false;
				EnsureChildControls();
			}
		}

		public void UpdateData()
		{
			EnsureChildControls();
			// Presenter must be set before this runs, because the loop reads _presenter.Services
			// directly.
			for (int i = 0; i < _presenter.Services.Count; i++)
			{
				var service = _presenter.Services[i];
				var mode = (DropDownList)FindControl("Mode" + i);
				_presenter.SetServiceMode(service.Project, service.Name, mode.SelectedValue);
			}
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			if (_presenter == null)
				return;
			var table = new Table { ID = "Services" };
			var header = new TableHeaderRow();
			foreach (var title in new[] { "Project", "Service", "Server", "Mode" })
				header.Cells.Add(new TableHeaderCell { Text = title });
			table.Rows.Add(header);
			for (int i = 0; i < _presenter.Services.Count; i++)
			{
				var service = _presenter.Services[i];
				var row = new TableRow();
				// Cell Text is written out as raw markup, so the names are HTML-encoded here.
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(service.Project) });
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(service.Name) });
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(service.Server) });
				var mode = new DropDownList { ID = "Mode" + i };
				mode.Items.AddRange(System.Array.ConvertAll(Modes, m => new ListItem(m)));
				// The service's Mode has to be one of the values in Modes, since the list holds
				// only those three items.
				mode.SelectedValue = service.Mode;
				var cell = new TableCell();
				cell.Controls.Add(mode);
				row.Cells.Add(cell);
				table.Rows.Add(row);
			}
			Controls.Add(table);
		}
	}
}
