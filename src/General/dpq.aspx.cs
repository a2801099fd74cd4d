/*
 * Shows completed and failed data processor tasks in a paged Telerik grid. OnInit sets up the grid
 * and hooks NeedDataSource. Whenever the grid needs rows, such as on first display or on a page
 * change, the handler fetches a fresh table through the service registry.
 */
using System;
using System.Web.UI;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.DP.BL;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite;
using System.Data;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class dpq : PageBase
	{
		#region Private Fields

		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(dpq));

		#endregion


		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The handler and settings are applied in OnInit, before view state and postback events
		/// are handled, so paging requests find the grid already set up.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, rgDPTasksTable.GetType());
			// The grid asks for data through this event rather than being bound once, so every
			// page change loads the full table again.
			rgDPTasksTable.NeedDataSource += new GridNeedDataSourceEventHandler(rgDPTasksTable_NeedDataSource);
			rgDPTasksTable.AllowPaging = true;
			rgDPTasksTable.GridLines = GridLines.Vertical;
			rgDPTasksTable.Width = Unit.Percentage(100);

			//Header and cell alignment
			rgDPTasksTable.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;

			//Add theme
			rgDPTasksTable.Skin = "HPX";
			// Embedded skins are turned off so the grid uses the "HPX" skin registered above
			// instead of a built-in one.
			rgDPTasksTable.EnableEmbeddedSkins = false;
			// With ten rows per page, 25 tasks fill three pages.
			rgDPTasksTable.PageSize = 10;
		}
		#endregion

		protected void rgDPTasksTable_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			_logger.Entry("NeedDataSource");
			rgDPTasksTable.DataSource = GetDataSource();
			_logger.Exit("NeedDataSource");
		}

		#region Helpers

		protected DataTable GetDataSource()
		{
			_logger.Entry("GetDataSource");
			IDataProcessorData dataProcessorData = ServiceRegistry.Container.Resolve<IDataProcessorData>();
			// Only tasks with status Completed or Failed are fetched.
			DataTable dt = dataProcessorData.GetTasksInStatusTable(OperationStatus.Completed, OperationStatus.Failed);
			_logger.Exit("GetDataSource");
			return dt;
		}
		#endregion


	}
}
