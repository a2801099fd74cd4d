// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: a table view's pager template. The grid draws its own pager, so the template's controls are made for the page's code to find and fill, and are not shown.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class GridTableView
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate PagerTemplate { get; set; }
    }

    public partial class GridPagerItem
    {
        private Control _template;

        /// <summary>Finds the control in the item, else in the table view's pager template.</summary>
        public override Control FindControl(string id)
        {
            var control = base.FindControl(id);
            if (control != null || OwnerTableView == null || OwnerTableView.PagerTemplate == null)
                return control;
            if (_template == null)
                OwnerTableView.PagerTemplate.InstantiateIn(_template = new PlaceHolder());
            return Find(_template, id);
        }

        private static Control Find(Control parent, string id)
        {
            foreach (Control child in parent.Controls)
            {
                var found = child.ID == id ? child : Find(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
