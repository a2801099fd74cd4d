/*
 * Popup that sets which columns the active web part's grid shows. Clicking apply collects the
 * checked list values without duplicates and stores them on the active web part. It then calls
 * UpdateNotRemovableColumns for the part's item type, marks the page dirty and hides the popup
 * with client script. On a hosts part, changes are refused with an alert unless the hosts filter
 * aspect is "3".
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Web.UI;
using System.Collections.Generic;
using Telerik.Web.UI;

using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.Personalization;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class SelectColumns : UserControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list box is given the current UI culture of the request thread.
            listAllSelectedColumns.Culture = Thread.CurrentThread.CurrentUICulture;
            PageHeaderManager.RegisterJavascriptInclude(Page, "SelectColumns.ascx.js", ResolveUrl("~/PCWeb/SelectColumns.ascx.js"));
        }

        protected void btnSelectedColumns_Click(object sender, EventArgs e)
        {
            if (!IsEnableChangeColumns())
            {
                return;
            }
            ICollection<string> columns = new Collection<string>();

            foreach (RadListBoxItem item in listAllSelectedColumns.Items)
            {

                // If a value repeats, only its first checked occurrence is kept.
                if (item.Checked && !columns.Contains(item.Value))
                {
                    columns.Add(item.Value);
                }

            }

            IPC.ActiveWebPart.SelectedColumns = columns;

            IPC.ActiveWebPart.UpdateNotRemovableColumns(IPC.ActiveWebPart.ItemType);

            IPC.SetDirty();

            // The popup is hidden by its fixed client id, so renaming the popup control breaks
            // this script.
            ScriptManager.RegisterClientScriptBlock(Page, GetType(), "", "HidePopup('ctl00_PageContent_SelectColumnsPopup');", true);

        }

        protected Default IPC
        {
            get { return (Default)Page; }
        }

        private bool IsEnableChangeColumns()
        {
            // With no active web part the check passes. A hosts part whose filter aspect is "1"
            // gets the alert, and its columns stay unchanged.
            if (IPC.ActiveWebPart != null
                && IPC.ActiveWebPart.ItemType == ItemType.Hosts
                && ((UserSettingsPageBase)IPC).UserSettings.GetAspectValue(Aspects.HostsGrid, "HostMasterFilterType") != "3")
            {
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), "", string.Format("alert('{0}');", Translate("ErrNotInCustomMod")), true);
                return false;
            }
            return true;
        }
    }
}
