/*
 * Lists scripts in a Telerik grid with an upload toolbar inside a dashboard web part. OnPreRender
 * applies the filter, sizes the grid and overlay, rebinds only when the presenter reports a bind
 * is needed, and then sets the upload button from the date filter and the upload permission. Data
 * comes from the scripts presenter of the persisted page. Row helpers render the lock icon and a
 * link that opens a script viewer window.
 */
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Controls;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using Telerik.Web.UI;
using IXVEVO.LT.Logger; 

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class VugenScripts : iPCGridViewControl
    {
        #region Members

        /// <summary>
        /// Subtracted from the pane padding when the web part is not full screen.
        /// </summary>
        private const int WEB_PART_PADDING = 134;
        
        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(VugenScripts));

        #endregion        
        
        protected override void OnInit(System.EventArgs e)
        {
            this.IsRebindInClient = true;
            this.GridRadPanePadding = 196;
            base.OnInit(e);
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            // SetFilter runs before the toolbar update, which reads IsFilterByDate.
            this.SetFilter();
            SetElementsHeight();
            base.OnPreRender(e);
            
            /*
                In case the scripts are not filter by date and bind needed,
                scripts are stored from the db and not from the cache,
                to avoid null value scenario.
             */
            this.GridViewRebind(Presenter.IsBindNeeded());

            UpdateToolBarState();
        }

        private void SetElementsHeight()
        {
            int intGridHeight;
            int.TryParse(IPC.ClientHeight, out intGridHeight);

			//remove presenter header height
			intGridHeight = intGridHeight - 10;

			//for some reason the ms calendar colapses filter panel height ⇓ ⇓ ⇓
			int filterPanelHeight = 380;
			// Full screen with a ClientHeight of 800 gives 790 - 196 = 594. Otherwise the client
			// size is ignored: 196 - 134 + 380 + 3 = 445 pixels.
			GridViewControl.Height = (CurrentWebPart.IsFullScreen) ? intGridHeight - GridRadPanePadding : GridRadPanePadding - WEB_PART_PADDING + filterPanelHeight + 3;
            disabledPanel.Style.Add("height", this.GridViewControl.Height.Value + "px");
        }

        protected override Telerik.Web.UI.RadGrid GridViewControl
        {
            get { return this.list; }
        }
        
        protected override object GetListDataSource()
        {
            var scriptList = Presenter.Get();
            DataTable source = IPC.DataHelper.GetDataTableFromCollection(scriptList);

            GridSettingsCollection gridSettings = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.ScriptList);
            if(gridSettings != null)
            {
                int cacheCurrentPageIndex = gridSettings.CurrentPageIndex;
                // The saved page index is restored only while it is below the page count; an index
                // past the last page is ignored.
                if (GridViewControl.MasterTableView.PageCount > cacheCurrentPageIndex)
                {
                    this.GridViewControl.MasterTableView.CurrentPageIndex = cacheCurrentPageIndex;
                }
            }

            if (source.Rows.Count == 0)
            {
                base.IsEmptyDataSourceGrid = true;
            }

            GridViewControl.MasterTableView.VirtualItemCount = scriptList.Count;
            SetViewEnableMode();
            return source;
        }
        #region Grid Methods
        
        protected void SetViewEnableMode()
        {
            // The grid is usable when scripts are filtered by date or the current template has a
            // test set ID above 0.
            bool isEnabled = IsFilterByDate || ((iPCPersistPage)this.IPC).CurrentTemplate.SelectedTestSet > 0;
            HandlerEnableView(isEnabled, disabledPanel);
        }

        #endregion

        #region Private properties

        public IScriptsPresenter Presenter
        {
            get { return ((iPCPersistPage)this.IPC).Presenter.GetScriptsPresenter(); }
        }

        /// <summary>
        /// Found by using the ScriptCommands.Upload value as an index into the toolbar items, so
        /// the markup order must match that enum.
        /// </summary>
        private RadToolBarButton UploadToolBar { get { return (RadToolBarButton)toolbar.Items[(int)ScriptCommands.Upload]; } }
        
        #endregion

        #region ToolBar Methods

        private void UpdateToolBarState()
        {
            this.UploadToolBar.CommandArgument = this.CurrentWebPart.WebPartID;
            // The tooltip explains the disabled state when there is no date filter; the state also
            // depends on the upload permission.
            SetToolBarButtonState(UploadToolBar, DisabledToolTip(base.GetLocalResourceObject("UploadScripts").ToString()), IsFilterByDate, Presenter.Permissions.IsAllowUpload, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.Upload);
        }
        #endregion

        #region Grid methods
        /// <summary>
        /// Same rules as the test list lock icon: unparseable flags count as false, the current
        /// user's checkout shows an unlock icon with their name, and any other checkout shows a
        /// lock icon with the holder's HTML-encoded name.
        /// </summary>
        protected string SetCheckedOutStateIcon(object scriptObj)
        {
            var scriptData = (scriptObj as DataRowView);
            string icon = "&nbsp;";

            if (scriptData != null && !IsEmptyDataSourceGrid)
            {
                bool isCheckedOut;
                bool.TryParse(scriptData["IsCheckedOut"].ToString(), out isCheckedOut);

                bool isCheckedOutByMe;
				bool.TryParse(scriptData["IsCheckedOutByMe"].ToString(), out isCheckedOutByMe);
				
                if (isCheckedOut)
				{
					if (isCheckedOutByMe)
						icon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_unlock_8.png", string.Format(GetLocalResourceObject("ScriptCheckedOut").ToString(), HttpUtility.HtmlEncode(((PageBase)this.IPC).CurrentUserName)));
					else
						icon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_lock_8.png", string.Format(GetLocalResourceObject("ScriptLocked").ToString(), HttpUtility.HtmlEncode(scriptData["CheckoutBy"])));
				}
			}
			return icon;
	    }

        protected string SetScriptNameLink(object scriptObj)
        {
            var scriptData = (scriptObj as DataRowView);

            if (scriptData != null && !IsEmptyDataSourceGrid)
            {
                // The ID is escaped for a JavaScript string and then for an HTML attribute,
                // because it sits inside the quoted onclick script. The doubled braces emit an
                // empty callback. For ID 12 and name A&B, the link opens
                // ViewScript.aspx?ScriptId=12 in an 800 by 460 window and reads A&amp;B.
                return string.Format("<a href='javascript:' onclick=\"openRadWindowAndReturnRadWnd('/loadtest/Scripts/ViewScript.aspx?ScriptId={0}','ViewVuGenScript',800 , 460 , true, false, function (){{ }});\"  >{1}</a>", HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(System.Convert.ToString(scriptData["ID"]))), HttpUtility.HtmlEncode(scriptData["Name"]));
			}

            return "&nbsp;";
        }

        #endregion

        /// <summary>
        /// In case scripts are not filtered by date disable button and display a tool tip explaining why.
        /// </summary>
        /// <param name="enabledTooltip"></param>
        /// <returns></returns>
        string DisabledToolTip(string enabledTooltip)
        {
            if (IsFilterByDate)
            {
                return enabledTooltip;
            }
            else
            {
                return base.Translate("UploadScriptsDisabled");
            }
        }
    }
}
