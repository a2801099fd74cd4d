/*
 * Collects the selectable leaf entries under a tree node and defines the event argument that
 * carries such a selection. It relies on the category attribute that TestSetTreeSelection puts on
 * each node. An entity node yields itself. A folder yields its children's leaves, found by
 * recursion, but only in multiple-select mode and only when the folder is expanded.
 */
using System;
using System.Collections.Generic;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Tree.Util;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class EntitySelectionAppliedEventArgs : EventArgs
    {
        public IEnumerable<RadTreeNode> Selection { get; set; }

        public EntitySelectionAppliedEventArgs(IEnumerable<RadTreeNode> selection)
        {
            Selection = selection;
        }
    }

    public static class EntityTreeExtensions
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(EntityTreeExtensions));

        public static List<RadTreeNode> LeafNodes(this RadTreeNode node, bool isMultipleSelect)
        {
            _logger.Entry("LeafNodes");
            List<RadTreeNode> selection = new List<RadTreeNode>();

            string category = node.Attributes[TestSetTreeSelection.CATEGORY_ATTRIBUTE];
            if (category.Equals(TestSetTreeSelection.TreeNodeCategory.Entity.ToString()))
                selection.Add(node);
            else if (category.Equals(TestSetTreeSelection.TreeNodeCategory.Folder.ToString()))
            {
                // The recursive call passes true, so a collapsed subfolder inside an expanded
                // folder adds nothing.
                if (isMultipleSelect && node.Expanded)//The folder must be expanded to select its leaf nodes
                    foreach (var childNode in node.Nodes)
                        selection.AddRange((childNode as RadTreeNode).LeafNodes(true));
            }

            _logger.Exit("LeafNodes");
            return selection;
        }

    }

}
