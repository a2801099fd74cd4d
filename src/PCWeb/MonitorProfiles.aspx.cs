/*
 * Shows a grid of monitor profiles in a web part, with a toolbar whose buttons are enabled
 * according to the selected row and the user's permissions. OnPreRender drives each request: it
 * sizes the grid, rebinds it through GetListDataSource when the presenter asks, restores the
 * selection and then sets the toolbar state. GetListDataSource fetches the profiles from the
 * presenter, restores the saved page index from session, and sets the empty-grid flag. The two
 * Set... helpers render icon and name HTML for grid cells, and they check that flag.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Web;

    using IXVEVO.LT.Logger;
    using IXVEVO.PC.Common.Validators;
    using IXVEVO.PC.Web.Model.Api;
    using IXVEVO.PC.Web.Model.Impl;
    using IXVEVO.PC.Web.Presentation.Api;
    using IXVEVO.PC.Web.Presentation.Common;
    using IXVEVO.PC.Web.Presentation.Layout;
    using IXVEVO.PC.Web.UI.UserSite.Images;
    using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
    using IXVEVO.PC.Web.UI.WebControls;
    using IMonitorProfile = IXVEVO.PC.Web.Model.Api.IMonitorProfile;
    using MonitorProfile = IXVEVO.PC.Web.Model.Impl.MonitorProfile;
    using Telerik.Web.UI;

    /// <summary>
    /// MonitorProfiles web page
    /// </summary>
    public class MonitorProfiles : iPCGridViewControl
    {
        /// <summary>
        /// Translation keys whose texts take one argument, a user name, in SetCheckedOutStateIcon.
        /// </summary>
        private const string TXT_CHECKED_OUT = "MonitorProfileCheckedOut";
        private const string TXT_LOCKED = "MonitorProfileLocked";
        private const string DELETE = "Delete";
        private const string CREATE_NEW_TOOLTIP = "CreateNewMonitor";
        /// <summary>
        /// Zero-based cell that MonitorProfileID parses as the profile id, so it must match the
        /// grid's column order.
        /// </summary>
        private const int MONITOR_PROFILE_ID_CELL_INDEX = 2;
        private const int WEB_PART_PADDING = 134;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorProfiles));

        protected RadToolBar toolbar;
        protected ItemFilterPanel filters;
        protected System.Web.UI.WebControls.Panel disabledPanel;
        protected System.Web.UI.WebControls.Image disabledImage;
        protected RadGrid list;

        protected override void OnInit(EventArgs e)
        {
            this.IsRebindInClient = true;
            // This padding is also subtracted in SetElementsHeight.
            this.GridRadPanePadding = 196;
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Filter and height are set before the base pre-render. Rebinding comes before
            // SetSelectedRow because selection applies to bound items. The toolbar comes last
            // because it reads the selected row.
            this.SetFilter();
            this.SetElementsHeight();
            base.OnPreRender(e);
            this.GridViewRebind(this.Presenter.IsBindNeeded());
            this.SetSelectedRow();
            this.UpdateToolBarState();
        }

        private void SetElementsHeight()
        {
            int height;
            // If ClientHeight is not a number, height stays 0.
            Int32.TryParse(IPC.ClientHeight, out height);
            height = height - 10;
            // Example: ClientHeight "900" gives 890, so full screen is 890 - 196 = 694. Otherwise
            // the height is 196 - 134 + 380 + 3 = 445, whatever the client height.
            this.GridViewControl.Height = this.CurrentWebPart.IsFullScreen ? height - this.GridRadPanePadding : this.GridRadPanePadding - WEB_PART_PADDING + 380 + 3;
        }

        protected int MonitorProfileID
        {
            get
            {
                if (this.list.SelectedItems.Count > 0)
                {
                    // Only the first selected row counts. Its cell text must be an integer, or
                    // Convert throws.
                    return Convert.ToInt32(this.list.SelectedItems[0].Cells[MONITOR_PROFILE_ID_CELL_INDEX].Text);
                }

                // Callers treat -1 as "nothing selected".
                return -1;
            }
        }

        protected override RadGrid GridViewControl
        {
            get
            {
                return this.list;
            }
        }

        protected override object GetListDataSource()
        {
            IList<IMonitorProfile> result = this.Presenter.Get();

            if (result.Count == 0)
            {
                this.IsEmptyDataSourceGrid = true;
            }

            GridSettingsCollection gridState = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.MonitorProfile);

            if (gridState != null)
            {
                int gridCurrentPageIndex = gridState.CurrentPageIndex;

                // The saved page index is restored only if it is below the current PageCount, so a
                // stale index from a longer list is ignored.
                if (this.GridViewControl.MasterTableView.PageCount > gridCurrentPageIndex)
                {
                    this.GridViewControl.MasterTableView.CurrentPageIndex = gridCurrentPageIndex;
                }
            }

            // The virtual item count is the full number of profiles returned.
            this.GridViewControl.MasterTableView.VirtualItemCount = result.Count;

            this.SetViewEnableMode();

            return result;
        }

        private IMonitorProfilesPresenter Presenter
        {
            get
            {
                // Looked up anew on each access; this requires IPC to be an iPCPersistPage, or the
                // cast throws.
                return ((iPCPersistPage)this.IPC).Presenter.GetMonitorProfilesPresenter();
            }
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Only Delete is handled here; after deleting, the web part is refreshed so the grid
            // reloads.
            string commandName = (e.Item as RadToolBarButton).CommandName;

            if (commandName == DELETE)
            {
                this.Presenter.Delete();
                this.CurrentWebPart.OnRefreshHandler();
            }
        }

        /// <summary>
        /// These button properties rely on toolbar item order: create, create OFW, update, edit,
        /// delete.
        /// </summary>
        private RadToolBarButton CreateToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[0];
            }
        }

        private RadToolBarButton CreateOFWToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[1];
            }
        }

        private RadToolBarButton UpdateToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[2];
            }
        }

        private RadToolBarButton EditToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[3];
            }
        }

        private RadToolBarButton DeleteToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[4];
            }
        }

        private void UpdateToolBarState()
        {
            this.CreateToolBar.Attributes["CurrentWebPart"] = this.CurrentWebPart.WebPartID;
            this.CreateOFWToolBar.Attributes["CurrentWebPart"] = this.CurrentWebPart.WebPartID;
            this.UpdateToolBar.Attributes["CurrentWebPart"] = this.CurrentWebPart.WebPartID;

            // With no selection these arguments become "-1".
            this.UpdateToolBar.CommandArgument = this.MonitorProfileID.ToString();
            this.EditToolBar.CommandArgument = this.MonitorProfileID.ToString();
            this.DeleteToolBar.CommandArgument = this.MonitorProfileID.ToString();

            // Flags are written as "True"/"False" strings on the toolbar element.
            toolbar.Attributes.Add("IsFilterByDate", this.IsFilterByDate.ToString());
            toolbar.Attributes.Add("IsAllowCreateNew", this.Presenter.Permissions.IsAllowCreateNew.ToString());
            toolbar.Attributes.Add("IsAllowDelete", this.Presenter.Permissions.IsAllowDelete.ToString());

            bool isSelected = this.MonitorProfileID > -1;
            bool isMOF = false;
            bool isAllowUpdate = false;

            if (isSelected)
            {
                // This fetches the list again from the presenter to find the selected profile by
                // id. If the id is not found, the buttons keep their no-update defaults.
                var mon = this.Presenter.Get().FirstOrDefault(mon1 => mon1.Id == this.MonitorProfileID);

                if (mon != null)
                {
                    this.EditToolBar.Attributes["Name"] = mon.Name;
                    this.EditToolBar.Attributes["TypeName"] = mon.TypeName;
                    // Any type name other than exactly "Monitor Profile" counts as MOF and
                    // switches the edit command to "EditMOF".
                    isMOF = mon.TypeName != "Monitor Profile";
                    this.EditToolBar.CommandName = isMOF ? "EditMOF" : "Edit";

                    if (string.IsNullOrEmpty(mon.VersionNumber) == false)
                    {
                        // int.Parse throws if VersionNumber is non-numeric. Update is allowed for
                        // version 1 or higher, or when the profile is checked out by the current
                        // user.
                        isAllowUpdate = int.Parse(mon.VersionNumber) > 0;
                    }

                    isAllowUpdate = isAllowUpdate || mon.IsCheckedOutByMe;
                }
            }

            // Create needs both the date filter and create permission. When the date filter is
            // off, its tooltip is replaced by DisabledToolTip.
            SetToolBarButtonState(this.CreateToolBar, this.DisabledToolTip(this.Translate(CREATE_NEW_TOOLTIP)), this.IsFilterByDate, this.Presenter.Permissions.IsAllowCreateNew, ConstImages.CreateNew);
            SetToolBarButtonState(this.CreateOFWToolBar, this.IsFilterByDate, this.Presenter.Permissions.IsAllowCreateNew, ConstImages.CreateNew);
            // Edit and Delete need only a selected row (Delete also needs permission), but Update
            // needs the version or checkout rule above.
            SetToolBarButtonState(this.UpdateToolBar, isAllowUpdate, ConstImages.EditName);
            SetToolBarButtonState(this.EditToolBar, isSelected, ConstImages.Edit);
            SetToolBarButtonState(this.DeleteToolBar, isSelected, this.Presenter.Permissions.IsAllowDelete, ConstImages.Delete);
        }

        private string DisabledToolTip(string enabledTooltip)
        {
            string result = enabledTooltip;

            if (!this.IsFilterByDate)
            {
                result = this.Translate("CreateMonitorProfileIsDisabled");
            }

            return result;
        }

        protected void SetViewEnableMode()
        {
            // The disabled-view handler applies when filtering by date or when the current
            // template has a positive selected test set.
            bool needHandler = this.IsFilterByDate || ((iPCPersistPage)this.IPC).CurrentTemplate.SelectedTestSet > 0;
            this.HandlerEnableView(needHandler, this.disabledPanel);
        }

        /// <summary>
        /// Selecting only some row
        /// </summary>
        private void SetSelectedRow()
        {
            for (int i = 0; i < this.GridViewControl.Items.Count; i++)
            {
                // Rows are matched by the text of the "Id" column against the presenter's selected
                // id. Every matching row is selected.
                if (this.GridViewControl.MasterTableView.Items[i]["Id"].Text.Equals(this.Presenter.SelectedMonitorProfileId.ToString()))
                {
                    this.GridViewControl.MasterTableView.Items[i].Selected = true;
                }
            }
        }

        protected string SetCheckedOutStateIcon(object dataItem)
        {
            var mp = dataItem as MonitorProfile;

            // When the empty-data flag is set, no icon is drawn even if a data item arrives.
            if (mp != null && this.IsEmptyDataSourceGrid == false && mp.IsCheckedOut)
            {
                if (mp.IsCheckedOutByMe)
                {
                    // The alt text names the current user when they hold the checkout, and
                    // otherwise CheckoutBy. Either text is HTML-encoded.
                    return string.Format("<img src='../images/OneVoice/{1}' alt='{0}'> ", HttpUtility.HtmlEncode(string.Format(this.Translate(TXT_CHECKED_OUT), ((PageBase)this.IPC).CurrentUserName)), "ic_unlock_8.png");
                }
                else
                {
                    return string.Format("<img src='../images/OneVoice/{1}' alt='{0}'> ", HttpUtility.HtmlEncode(string.Format(this.Translate(TXT_LOCKED), mp.CheckoutBy)), "ic_lock_8.png");
                }
            }

            // A non-breaking space keeps the cell from rendering empty.
            return "&nbsp;";
        }

        protected string SetMonitorProfileName(object dataItem)
        {
            var eMonitorProfile = dataItem as MonitorProfile;

            if (eMonitorProfile != null && this.IsEmptyDataSourceGrid == false)
            {
                if (eMonitorProfile.TypeName == "Monitor Profile")
                {
                    // The name is JavaScript-encoded, then "%" becomes "%25" because the browser
                    // percent-decodes a javascript: URL. For example, "50%" becomes "50%25" and
                    // runs as "50%". It is HTML-encoded again for the attribute.
                    string scriptName = HttpUtility.JavaScriptStringEncode(eMonitorProfile.Name ?? string.Empty).Replace("%", "%25");
                    return string.Format("<img src='../images/ictb_monitor_16.png'/>" + "<a href=\"javaScript:EditMonitorProfile({0},'{1}');\">{2}</a>", eMonitorProfile.Id, HttpUtility.HtmlEncode(scriptName), HttpUtility.HtmlEncode(eMonitorProfile.Name));
                }

                // Other profile types get a different icon and plain encoded text with no edit
                // link; a null name shows a non-breaking space.
                return "<img src='../images/ictb_monitor_over_firewall_16.png'/>" + (eMonitorProfile.Name != null ? HttpUtility.HtmlEncode(eMonitorProfile.Name) : "&nbsp;");
            }

            return "&nbsp;";
        }
    }
}
