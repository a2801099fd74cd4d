/*
 * Event data holding the tree nodes of an applied selection; the constructor sets them and the
 * property can replace them.
 */
using System;
using System.Collections.Generic;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class EntitySelectionAppliedEventArgs : EventArgs
    {
        public IList<RadTreeNode> Selection { get; set; }

        public EntitySelectionAppliedEventArgs(IList<RadTreeNode> selection)
        {
            Selection = selection;
        }
    }
}
