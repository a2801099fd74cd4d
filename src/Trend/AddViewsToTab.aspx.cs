/*
 * Builds a dialog that lists the project's web parts in one collapsible section per category, each
 * part with an auto-posting checkbox, icon and title line. The controls are rebuilt on every
 * request so that checkbox events can fire on postback. Each checkbox change toggles the part's ID
 * in the pending selection exposed as WebPartsAtChart, and refuses an addition once the tab's
 * existing parts plus the pending ones reach 8. The add button is enabled in OnPreRender, only
 * while that selection is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using System.Collections.ObjectModel;
using System.Globalization;
using Telerik.Web.UI;
namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class AddViewsToTab : TrendingBase
    {
        // names of categoyTypes, the names are used as resource names
        // in *.resx file
        const string CATEGORY_TYPE_TRANSACTION = "TransactionsTrendViews";
        const string CATEGORY_TYPE_MONITORS = "MonitorsTrendViews";
        const string CATEGORY_TYPE_OTHER = "OtherTrendViews";
        const string CATEGORY_TYPE_USER_DEFINED = "UserDefinedTrendViews";

        /// <summary>
        /// Cache of all project web parts, filled on first use by ProjectWebParts so that the four
        /// category lookups share one fetch per request.
        /// </summary>
        IDictionary<string, WebPartElement> _projectWebParts;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only on the first request the stored selection is cleared, so the dialog opens
                // with nothing picked, while postbacks keep what was chosen earlier.
                Session["WebPartsToAdd"] = null;
            }
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Sunset);
            // Maps each category to its header text, read from the page's local resources under
            // the keys in the constants above.
            Dictionary<WebPartCategoryType, string> dic = new Dictionary<WebPartCategoryType, string>();
            dic.Add(WebPartCategoryType.Transactions, GetLocalResourceObject(CATEGORY_TYPE_TRANSACTION).ToString());
            dic.Add(WebPartCategoryType.Monitors, GetLocalResourceObject(CATEGORY_TYPE_MONITORS).ToString());
            dic.Add(WebPartCategoryType.Other, GetLocalResourceObject(CATEGORY_TYPE_OTHER).ToString());
            dic.Add(WebPartCategoryType.Custom, GetLocalResourceObject(CATEGORY_TYPE_USER_DEFINED).ToString());

            // This runs on postbacks too: the dynamic checkboxes must exist again with the same
            // IDs and handlers for CheckedChanged to be raised.
            foreach (var item in dic)
            {
                LoadWebPartCollection(item.Key, item.Value);
            }

            this.HelpTopic = Resources.HELP_SECTION_TRENDING_ADD_VIEWS;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after the postback event handlers, so the button state reflects a checkbox
            // change made in this same request.
            SetAddToTabStatus();
        }

        void LoadWebPartCollection(WebPartCategoryType categoryType, string name)
        {
            ICollection<WebPartElement> webPartElements = GetProjectWebPartsByCategoryType(categoryType);
            // A category with no parts gets neither a row nor an extender.
            if (webPartElements.Count > 0)
            {
                // The enum value is used as an ID suffix so the controls of each category stay
                // distinct; e.g. a category with value 2 gets "Collapse_2", "Target_2" and
                // "img_2".
                int categoryID = (int)categoryType;
                TableCell container = new TableCell();

                TableRow rowContainer = new TableRow();

                // panel for expandaling and colapsing elements
                Panel collapsePanel = new Panel();
                collapsePanel.CssClass = "header";
                collapsePanel.ID = string.Format("Collapse_{0}", categoryID);


                Table tableHeader = new Table();
                tableHeader.Width = Unit.Percentage(99);
                TableRow rowHeader = new TableRow();
                TableCell headerNameTC = new TableCell();
                Label lblHeader = new Label();
                lblHeader.Text = name;
                headerNameTC.Controls.Add(lblHeader);
                rowHeader.Cells.Add(headerNameTC);
                headerNameTC = new TableCell();
                headerNameTC.HorizontalAlign = HorizontalAlign.Right;
                Image imgExpand = new Image();
                imgExpand.ImageUrl = "../images/trg_opened.gif";
                imgExpand.ID = string.Format("img_{0}", categoryID);
                headerNameTC.Controls.Add(imgExpand);
                rowHeader.Cells.Add(headerNameTC);
                tableHeader.Rows.Add(rowHeader);
                collapsePanel.Controls.Add(tableHeader);

                container.Controls.Add(collapsePanel);
                Panel panel = new Panel();
                panel.ID = string.Format("Target_{0}", categoryID);
                panel.Controls.Add(LoadWebPartCategory(webPartElements));
                container.Controls.Add(panel);
                rowContainer.Cells.Add(container);

                listWebParts.Rows.Add(rowContainer);

                // The header panel both expands and collapses the Target panel, and the extender
                // swaps imgExpand between the two images; SuppressPostBack keeps the toggle on the
                // client.
                CollapsiblePanelExtender cpe = new CollapsiblePanelExtender()
                {
                    ID = string.Format("collapsiblePanelExtender_{0}", categoryID),
                    EnableViewState = true,
                    SuppressPostBack = true,
                    ExpandControlID = collapsePanel.ID,
                    TargetControlID = panel.ID,
                    CollapseControlID = collapsePanel.ID,
                    ImageControlID = imgExpand.ID,
                    ExpandedImage = "~/Images/ic_minimize.png",
                    CollapsedImage = "~/Images/ic_minimize_exit.png"
                };

                // The extenders go into their own placeholder rather than into the table with the
                // panels they control.
                PlaceHolderExtenders.Controls.Add(cpe);
            }
        }

        Control LoadWebPartCategory(IEnumerable<WebPartElement> webPartElements)
        {
            Table tableContainer = new Table();
            tableContainer.Width = Unit.Percentage(100);

            TableRow rowContainer;
            TableCell container;
            foreach (var element in webPartElements)
            {
                // a row for part element
                rowContainer = new TableRow();
                container = new TableCell();
                container.Controls.Add(LoadWebPart(element));
                rowContainer.Cells.Add(container);
                tableContainer.Rows.Add(rowContainer);
            }
            return tableContainer;
        }

        int TabIndex
        {
            get
            {
                int tab;
                // A missing or non-numeric "tab" value leaves tab at 0, since TryParse writes 0 on
                // failure.
                int.TryParse(Request["tab"], out tab);
                return tab;
            }
        }

        Control LoadWebPart(WebPartElement webPartElement)
        {
            Table table = new Table()
            {
                Width = Unit.Percentage(100)
            };

            // add check box + icon + header and description
            TableRow row = new TableRow();
            row.VerticalAlign = VerticalAlign.Middle;
            TableCell container = new TableCell();
            container.Width = (Unit)20;
            CheckBox cb = new CheckBox();
            cb.AutoPostBack = true;
            // cb_CheckedChanged strips this "cb" prefix to get the element ID back, so the two
            // must stay in step.
            cb.ID = "cb" + webPartElement.ID;
            cb.CheckedChanged += cb_CheckedChanged;
            // The checkbox is recreated on each request, so its checked state is restored from the
            // current selection.
            cb.Checked = IsContainsID(webPartElement.ID);
            container.Controls.Add(cb);
            row.Cells.Add(container);

            container = new TableCell();
            container.Width = (Unit)20;
            container.Controls.Add(GetWebPartIcon(webPartElement.View));
            row.Cells.Add(container);

            container = new TableCell();
            Label label = new Label();
            label.Text = string.Format("<b>{0}</b> - {1}", webPartElement.Title, webPartElement.Description);
            container.Controls.Add(label);
            row.Cells.Add(container);

            table.Rows.Add(row);
            return table;
        }

        static Image GetWebPartIcon(IXVEVO.PC.Trending.Business.ViewManagement.View view)
        {
            Image img = new Image();
            // Only type IDs 1, 3 and 4 have icons; any other value returns an Image with no URL.
            switch (view.TypeID)
            {
                case 1:
                    img.ImageUrl = "~/Trend/Images/tbic_line.gif";
                    break;
                case 3:
                    img.ImageUrl = "~/Trend/Images/tbic_table.gif";
                    break;
                case 4:
                    img.ImageUrl = "~/Trend/Images/tbic_stacked.gif";
                    break;
                default:
                    break;
            }

            return img;
        }

        void cb_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            if (cb != null)
            {
                ICollection<String> items;
                // With no selection yet, a fresh empty collection is used; otherwise the list
                // stored under the session key is updated in place. If that session value is not
                // an ICollection<string>, items is null, nothing changes and WebPartsAtChart is
                // set to null.
                if (WebPartsAtChart != null)
                {
                    items = Session["WebPartsToAdd"] as ICollection<string>;
                }
                else
                {
                    items = new Collection<string>();
                }
                string id = cb.ID.Substring("cb".Length);
                if (items != null)
                {
                    // A second click on a selected part removes it, so a repeated ID is never
                    // added twice.
                    if (items.Contains(id))
                    {
                        items.Remove(id);
                    }
                    else if (ReportObject.GetTab(TabIndex).WebParts.Count + items.Count >= 8)
                    {
                        RadWindowManager1.RadAlert(Translate("AlertMsg").ToString(CultureInfo.CurrentCulture), 260, 90, Translate("Error").ToString(CultureInfo.CurrentCulture), "");
                        cb.Checked = false;
                    }
                    else
                    {
                        items.Add(id);
                    }
                }

                // Stores the collection back, which for a first selection is the newly created
                // one.
                WebPartsAtChart = items;
            }
        }

        bool IsContainsID(string webPartElementID)
        {
            if (WebPartsAtChart != null && WebPartsAtChart.Contains(webPartElementID))
            {
                return true;
            }
            return false;
        }

        void SetAddToTabStatus()
        {
            // Null and empty selections both disable the button.
            btnAddToTab.Enabled = (WebPartsAtChart != null && WebPartsAtChart.Count > 0);
        }

        IDictionary<string, WebPartElement> ProjectWebParts
        {
            get
            {
                // Loaded at most once per page instance, since the page object is created anew on
                // each request.
                if (_projectWebParts == null)
                {
                    _projectWebParts = WebPartsManager.GetProjectWebParts();
                }
                return _projectWebParts;
            }
        }

        ICollection<WebPartElement> GetProjectWebPartsByCategoryType(WebPartCategoryType categoryType)
        {
            // Each call scans every project web part and keeps those whose category matches,
            // keeping their enumeration order.
            ICollection<WebPartElement> webPartElements = new Collection<WebPartElement>();

            foreach (var webPartElement in ProjectWebParts.Values)
            {
                if (webPartElement.CategoryType == categoryType)
                {
                    webPartElements.Add(webPartElement);
                }
            }

            return webPartElements;
        }


    }
}
