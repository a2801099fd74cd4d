using System;
using System.Drawing;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.CtrlTreeVew;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.TempateControls
{
    /// <summary>
    /// edit item template of grid for combtree control. 
    /// </summary>
    public class CombTreeEditItemTemplate : IBindableTemplate
    {
        private CombTree _combTree;

        /// <summary>
        /// id of the combtree
        /// </summary>
        public const string COMB_TREE_ID = "combTree";

        /// <summary>
        /// the column name of the grid that reboud on this template control
        /// </summary>
        private string _colName;

        /// <summary>
        /// control path
        /// </summary>
        private string _controlPath;

        /// <summary>
        /// webMethodPath
        /// </summary>
        private string _webMethodPath;

        /// <summary>
        /// WebMethod
        /// </summary>
        private string _webMethod;

        /// <summary>
        /// EntityBL
        /// </summary>
        private string _entityBL;

        private int _rootId;

        public RadTreeNode SelectedNode
        {
            get { return _combTree.SelectedNode(); }
        }

        /// <summary>
        /// ctor accepting the column to rebound on, the control path and the tree web method settings
        /// </summary>
        public CombTreeEditItemTemplate(string colName, string controlPath, string webMethodPath, string webMethod, string entityBL, int rootId)
        {
            _combTree = new CombTree();
            _colName = colName;
            _controlPath = controlPath;
            _webMethodPath = webMethodPath;
            _webMethod = webMethod;
            _entityBL = entityBL;
            _rootId = rootId;
        }

        /// <summary>
        /// instantiating the combtree
        /// </summary>
        public void InstantiateIn(Control container)
        {
            // the instance made in the constructor serves only to call LoadControl; the loaded
            // user control replaces it, so SelectedNode is only usable after InstantiateIn.
            _combTree = _combTree.LoadControl(_controlPath) as CombTree;
            _combTree.DataBinding += TreeDataBinding;
            _combTree.PreRender += _combTree_PreRender;
            // a fixed id lets the grid row find the tree; each row is its own naming container, so
            // the ids do not clash.
            _combTree.ID = COMB_TREE_ID;
            _combTree.TreeWebMethod = _webMethod;
            _combTree.TreeWebPath = _webMethodPath;
            _combTree.EntityTreeBL = _entityBL;
            _combTree.RootId = _rootId;
            container.Controls.Add(_combTree);
        }

        private void _combTree_PreRender(object sender, EventArgs e)
        {
            CombTree tree = (CombTree)sender;
            GridDataItem parentItem = (GridDataItem)tree.NamingContainer;
            // the cell's inline color, if set, is carried into the combo so the edited row keeps
            // the color of its display cell.
            if(parentItem[this._colName].Style[HtmlTextWriterStyle.Color] != null)
            {
                tree.ComboSelectedColor = Color.FromName(parentItem[this._colName].Style[HtmlTextWriterStyle.Color]);
            }
        }

        /// <summary>
        /// after binding this index will be set
        /// </summary>
        private void TreeDataBinding(object sender, EventArgs e)
        {
            CombTree tree = (CombTree)sender;
            var dataItem = ((GridDataItem)tree.NamingContainer);
            // the combo text is the grid column value of the row, and the cast fails if the column
            // holds something that is not a string.
            tree.ComboSelectedText = (string)DataBinder.Eval(dataItem.DataItem, this._colName);
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public System.Collections.Specialized.IOrderedDictionary ExtractValues(Control container)
        {
            // an empty dictionary is returned, so the grid gets no values from this template on
            // update or insert.
            return new System.Collections.Specialized.OrderedDictionary();
        }
    }
}
