/*
 * Lets a user pick a vuser state action and a count, and turns that choice into a
 * VusersStateChange event for whoever subscribes. On every load it registers the control's script
 * and stylesheet and sets its icon images. When the OK button posts back, the action name held in
 * hidSelectedAction picks which text box supplies the count. That count is parsed to a short, and
 * the event is raised only when it is nonzero, carrying the operation type and count in
 * VusersStateArgs.
 */
#region using

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Online.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.UI.UserSite.Controls;
using IXVEVO.PC.Web.UI.UserSite.Charts.Common;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Web.UI.Online;

#endregion using

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
	/// <summary>
	/// This is a context menu control for vusers grid
	/// </summary>
	public partial class VusersContextMenuCntrl : UserControlBase
	{
		#region Static

		/// <summary>
		/// Class Logger
		/// </summary>
		private static ILTLogger _logger = LTLogger.GetLogger(typeof(VusersContextMenuCntrl));
		/// <summary>
		/// Init action - init selected vusers
		/// </summary>
		private const string INIT_ACTION = "Init";
		/// <summary>
		/// Run action - run selected vusers
		/// </summary>
		private const string RUN_ACTION = "Run";
		/// <summary>
		/// Pause action - pause selected vusers
		/// </summary>
		private const string PAUSE_ACTION = "Pause";
		/// <summary>
		/// Gradual Stop action - gradually stop selected vusers
		/// </summary>
		private const string GRADUALSTOP_ACTION = "GradualStop";
		/// <summary>
		/// Stop actionp - stop selected vusers
		/// </summary>
		private const string STOP_ACTION = "Stop";
		/// <summary>
		/// Reset action - reset selected vusers
		/// </summary>
		private const string RESET_ACTION = "Reset";
		
		#endregion Static

		#region Events

		/// <summary>
		/// The event on which the change to vusers state occured
		/// </summary>
		public event EventHandler<VusersStateArgs> VusersStateChange;

		/// <summary>
		/// Passes the operation type and count to subscribers unchanged, with this control as the
		/// sender.
		/// </summary>
		private void RaiseVusersStateChange(VusersOperationType operationType, short vusersNum)
		{
            // With no subscribers the event field is null, and invoking it would throw a
            // NullReferenceException.
            if (VusersStateChange != null)
			{
				VusersStateChange(this, new VusersStateArgs()
											{
												OperationType = operationType,
												VusersNum = vusersNum
											});
			}
		}

		#endregion Events

		#region Page event handler

		/// <summary>
		/// Runs on every request, postbacks included, so the includes and images are set again each
		/// time.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			PageHeaderManager.RegisterJavascriptInclude(Page, "VusersContextMenuCntrl.ascx.js", ResolveUrl("~/Online/Dashboard/VusersContextMenuCntrl.ascx.js"));
			PageHeaderManager.RegisterStylesheetLink(Page, "VusersContextMenuCntrl.css", ResolveUrl("~/Online/Dashboard/VusersContextMenuCntrl.css"),true);
			SetImages();
		}
		/// <summary>
		/// All six action rows get the same OK icon; only Img3 gets the script icon.
		/// </summary>
		private void SetImages()
		{
			ImgtdInit.ImageUrl = ConstImages.OKIcon;
			ImgtdRun.ImageUrl = ConstImages.OKIcon;
			ImgtdPause.ImageUrl = ConstImages.OKIcon;
			ImgtdGradualStop.ImageUrl = ConstImages.OKIcon;
			ImgtdStop.ImageUrl = ConstImages.OKIcon;
			ImgtdReset.ImageUrl = ConstImages.OKIcon;
			Img3.ImageUrl = ConstImages.VugenScriptIcon;
		}


		#endregion Page event handler

		#region Button event handler

		public void OnBtnStateActionsOK_Click(object sender, EventArgs e)
		{
			_logger.Entry("OnBtnStateActionsOK_Click");
			// If the action name matches no case, numVusers stays 0 and no event is raised.
			VusersOperationType operationType = VusersOperationType.Unset;
			short numVusers = 0;
			switch (hidSelectedAction.Value)
			{
				case INIT_ACTION:
					operationType = VusersOperationType.INIT;
                    // An empty box counts as 0. Convert.ToInt16 throws FormatException on
                    // non-numeric text, and OverflowException outside -32768..32767, for example
                    // on "40000".
                    numVusers = (!string.IsNullOrEmpty(txtInit.Text)) ? Convert.ToInt16(txtInit.Text) : (short)0;
					break;
				case RUN_ACTION:
                    operationType = VusersOperationType.RUN;
                    numVusers = (!string.IsNullOrEmpty(txtRun.Text)) ? Convert.ToInt16(txtRun.Text) : (short)0;
					break;
				case PAUSE_ACTION:
                    operationType = VusersOperationType.PAUSE;
                    numVusers = (!string.IsNullOrEmpty(txtPause.Text)) ? Convert.ToInt16(txtPause.Text) : (short)0;
					break;
				case GRADUALSTOP_ACTION:
                    operationType = VusersOperationType.GRADUAL_STOP;
                    numVusers = (!string.IsNullOrEmpty(txtGradualStop.Text)) ? Convert.ToInt16(txtGradualStop.Text) : (short)0;
					break;
				case STOP_ACTION:
                    operationType = VusersOperationType.STOP;
                    numVusers = (!string.IsNullOrEmpty(txtStop.Text)) ? Convert.ToInt16(txtStop.Text) : (short)0;
					break;
				case RESET_ACTION:
                    operationType = VusersOperationType.RESET;
                    numVusers = (!string.IsNullOrEmpty(txtReset.Text)) ? Convert.ToInt16(txtReset.Text) : (short)0;
					break;
			}
			// Only a count of zero is skipped here. Any other parsed value is raised as it is, so
			// "5" raises the chosen operation with 5.
			if (numVusers != 0)
				RaiseVusersStateChange(operationType, numVusers);
			_logger.Exit("OnBtnStateActionsOK_Click");
		}
			
		#endregion Button event handler
	}
}
