/*
 * A dialog for rearranging the user's personalized zone layout by dragging docks. On the first
 * request the layout is read from personalization and kept in the session under "ipcZonesLayout",
 * so postbacks work on the same object. Page_Init builds one dock per visible item into its zone
 * on every request. Save copies each dock's zone and index back into the layout, orders the items,
 * persists them, and closes the window asking the opener to refresh.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class LayoutEditor : iPCPersistPage
    {
        protected Telerik.Web.UI.RadDockLayout verticalLayoutTwoColumns;
        protected Telerik.Web.UI.RadDockZone zoneVerticalLeft;
        protected Telerik.Web.UI.RadDockZone zoneVerticalright;
        protected System.Web.UI.WebControls.Button saveButton;

        private ZonesLayout Layout
        {
            get
            {
                return (ZonesLayout)Session["ipcZonesLayout"];
            }
            set
            {
                Session["ipcZonesLayout"] = value;
            }
        }

        /// <summary>
        /// Docks are created during Init so these dynamic controls exist on every request before
        /// postback and dock state are processed. Created later, they would lose the positions the
        /// user dragged.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // If ExtractLayout returns null, no docks are built and SaveLayout does nothing.
                this.Layout = PersonalizationService.ExtractLayout(this.CurrentUserName, this.WebPartManagerPath);
            }
            if (this.Layout != null)
            {
                PopulateRadZones(verticalLayoutTwoColumns);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
        }

        private void PopulateRadZones(Telerik.Web.UI.RadDockLayout layout)
        {
            for (int i = 0; i < this.Layout.NumbersOfZones; i++)
            {
                // Items marked AlwaysHidden get no dock, so the user cannot see or move them here.
                foreach (var item in this.Layout.GetItemsForZone(i).Where((a) => { return !a.AlwaysHidden; }))
                {
                    string strIcon = "";
                    if (!string.IsNullOrEmpty(item.TitleIconImageUrl))
                    {
                        // The icon path is resolved under "../" and shown as a 16x16 inline image
                        // in front of the item name in the title.
                        strIcon = string.Format("<img src='{0}' style='width:16px;height:16px;display:inline'/>", ResolveUrl("../" + item.TitleIconImageUrl));
                    }
                    
                    Telerik.Web.UI.RadDock dock = new Telerik.Web.UI.RadDock();
                    dock.DockMode = Telerik.Web.UI.DockMode.Docked;
                    // UniqueName carries the item id, which SaveLayout reads back as ds.UniqueName
                    // to move the right item. The server ID adds a "RadDock" prefix.
                    dock.UniqueName = item.Id;
                    dock.ID = string.Format("RadDock{0}", item.Id);
                    dock.Title = strIcon + item.Name;
                    dock.Width = Unit.Pixel(300);
                    dock.Style[HtmlTextWriterStyle.MarginBottom] = "5px";
                    dock.Style[HtmlTextWriterStyle.Top] = "5px";
                    dock.DefaultCommands = Telerik.Web.UI.Dock.DefaultCommands.None;
                    // First throws InvalidOperationException if no registered zone has the
                    // layout's zone id for index i.
                    layout.RegisteredZones.First((a) => { return a.UniqueName == this.Layout.GetZoneId(i); }).Controls.Add(dock);
                }
            }

            layout.Visible = true;
        }

        protected void SaveLayout(object sender, EventArgs e)
        {
            if (this.Layout == null)
            {
                return;
            }

            // Each dock state is matched to the zone whose ClientID equals its DockZoneID. The
            // item is then moved to that zone's unique name at the dock's index. A state matching
            // no zone leaves its item where it was.
            foreach (Telerik.Web.UI.DockState ds in verticalLayoutTwoColumns.GetRegisteredDocksState())
            {
                foreach (Telerik.Web.UI.RadDockZone dz in verticalLayoutTwoColumns.RegisteredZones)
                {
                    if (ds.DockZoneID == dz.ClientID)
                    {
                        this.Layout.Move(ds.UniqueName,dz.UniqueName,ds.Index);
                    }
                }
            }

            // Items are ordered by their new positions before the layout is persisted.
            Layout.OrderItemsByPosition();
            PersonalizationService.PreserveLayout(this.Layout, this.CurrentUserName, this.WebPartManagerPath);
            // A startup script closes the dialog and tells the opener to refresh with perspective
            // set to true.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true,perspective:true});", true);
        }
    }
}
