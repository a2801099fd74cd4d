/*
 * Before rendering, the page builds a table with one checkbox row (checkbox, icon and name) for
 * each item in IPC.PCWebItems that is visible or qualifies for the special view. A box is checked
 * when an item of that type already exists. Clicking it calls a client script with the item's type
 * ID, to add or remove it. Boxes are disabled outside the user perspective and for selected
 * sub-controls, but the special view is always re-enabled. The note table shows only outside the
 * user perspective.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class AddItems : iPCViewControl
    {
        protected HtmlTable tblNote;
        protected Label noteReadOnly;
        protected Table list;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Building rows in OnPreRender means they reflect changes made by postback event handlers,
        /// which run before this stage.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            InitItemsList();

            tblNote.Visible = !IPC.IsUserPerspective;
        }

        private void InitItemsList()
        {
            TableRow row;
            TableCell cell;
            Label lbl;
            ImageButton imgBtn;
            CheckBox cb;
            foreach (PCWebItem item in IPC.PCWebItems.Values)
            {
                bool isSpecialView = IsSpecialViewEnabled(item);
                //	only visible PCWebItems (or the special view) allowed ...
                if (item.Visible || isSpecialView)
                {
                    row = new TableRow();
                    cell = new TableCell();

                    cb = new CheckBox();
                    cb.Enabled = item.Enable;
                    // Outside the user perspective this overrides item.Enable and adds a localized
                    // tooltip.
                    if (!IPC.IsUserPerspective)
                    {
                        cb.Enabled = false;
                        cb.ToolTip = GetLocalResourceObject("SystemPerspectivesCannotBeChanged").ToString();
                    }
                    cb.AutoPostBack = true;
                    // The cast assumes every PCWebItem here is a TemplateWebItem; otherwise it
                    // throws InvalidCastException.
                    bool isSelected = IPC.IsItemExists(((TemplateWebItem)item).ItemType);
                    cb.Checked = isSelected;

                    if (isSelected)
                    {
                        // A selected sub-control cannot be unchecked while
                        // Detail_of_Selected_Assets exists, so no remove handler is attached.
                        if (IsViewSubControl(item))
                        {
                            cb.Enabled = false;
                        }
                        else
                        {
                            cb.Attributes["onclick"] = string.Format("RemoveItemsFromPage('{0}');", item.ItemTypeID);
                        }
                    }
                    else
                    {
                        cb.Attributes["onclick"] = string.Format("AddItemsToPage('{0}');", item.ItemTypeID);
                    }
                    cell.Controls.Add(cb);

                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = (item as PCWebItem).Icon;
                    cell.Controls.Add(imgBtn);

                    lbl = new Label();
                    lbl.Text = string.Format(" {0}", item.Name);
                    cell.Controls.Add(lbl);

                    row.Cells.Add(cell);
                    // This comes after every other Enabled assignment, so the special view stays
                    // enabled even outside the user perspective.
                    if (isSpecialView)
                    {
                        cb.Enabled = true;
                    }

                    list.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Only the Vuelta_System_Monitoring item qualifies, and only when the current template is
        /// named "iPC". Such an item is listed even if not Visible.
        /// </summary>
        private bool IsSpecialViewEnabled(PCWebItem item)
        {
            bool ret = false;
            if (((TemplateWebItem)item).ItemType == ItemType.Vuelta_System_Monitoring)
            {
                if (CurrentTemplate != null && CurrentTemplate.Name == "iPC")
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// SLA_Status with no Detail_of_Selected_Assets item returns false, so that item stays
        /// removable.
        /// </summary>
        public bool IsViewSubControl(PCWebItem item)
        {
            ItemType itemType = ((TemplateWebItem)item).ItemType;
            return (itemType == ItemType.SLA_Status ||
                itemType == ItemType.Executed_Testets) &&
                IPC.IsItemExists(ItemType.Detail_of_Selected_Assets);
        }

        public AddItems()
        {
        }
    }
}
