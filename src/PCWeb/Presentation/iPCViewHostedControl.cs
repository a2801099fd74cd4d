/*
 * Before a grid control renders, publishes its web part's column and filter state to client script
 * and sets which grid columns are shown. Derived classes supply the grid and can override the
 * menu, the column-name mapper and the exclusion list that feed the script.
 */
using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    public abstract class iPCViewHostedControl : iPCViewControl
    { 
        protected abstract RadGrid GridViewControl { get; }
        
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            // The script is registered before column visibility is set. Both steps depend on
            // CurrentWebPart.
            RegisterWebPartJSState();
            ShowVisibleColumns();
        }  

        private void RegisterWebPartJSState()
        {
            if (CurrentWebPart != null)
            {
                string menuId = (MenuControl != null ? MenuControl.ClientID : string.Empty);
                // The context value is cast to int and used as a string key into PCWebItems.
                // Without a context, the name is empty.
                string currentContainer = CurrentPCWebItem.Context.HasValue ? IPC.PCWebItems[((int)CurrentPCWebItem.Context.Value).ToString()].Name : string.Empty;
                // Braces are doubled so the format emits a literal object. Dashes are stripped
                // from the ID so that a name such as wp_ab is a valid variable. Filters and the
                // context name are escaped, while the column lists go in as raw JSON.
                var jsStatesScript = string.Format("var wp_{0} = {{ SCol:[{1}],ACol:[{2}],menuID:'{3}',filters:'{4}',contextName:'{5}' }};",
                    CurrentWebPart.WebPartID.Replace("-", ""),
                    CurrentWebPart.GetSelectedColumnsJSON(OptionsJSONMaper, ExludeList),
                    CurrentWebPart.GetAvailableColumnsJSON(OptionsJSONMaper, ExludeList),
                    menuId,
                    System.Web.HttpUtility.JavaScriptStringEncode(CurrentWebPart.FiltersToString),
                    System.Web.HttpUtility.JavaScriptStringEncode(currentContainer)
                );
               // A fresh GUID key means no block is skipped as a duplicate of one already
               // registered under the same type and key.
               ScriptManager.RegisterClientScriptBlock(IPC, GetType(), System.Guid.NewGuid().ToString(), jsStatesScript, true);
               GridViewControl.MasterTableView.Attributes["WebPartID"] = CurrentWebPart.WebPartID;
            }
        }

        protected virtual string OptionsJSONMaper(string columnName)
        {
            return "";
        }

        protected virtual RadMenu MenuControl { get; set; }

        protected virtual IList<string> ExludeList { get { return new List<string>(); } }

        public bool ShowAsTreeView { get; set; }

        protected virtual void ShowVisibleColumns()
        {
            foreach (GridColumn column in GridViewControl.Columns)
            {
                // With no web part, a column shows only when ShowAsTreeView is true, because tree
                // view forces every column to be visible.
                bool visible = (CurrentWebPart != null) && (CurrentWebPart.SelectedColumns.Contains(column.UniqueName));
                column.Visible = visible || ShowAsTreeView;
            }
        }
    }
}
