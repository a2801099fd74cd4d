/*
 * Remembers a current page index for each grid type in an in-memory dictionary: SetGridState
 * creates the entry on first call and afterwards only changes its page index, and GetGridState
 * returns that same entry.
 */
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Layout;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    public class GridSettingsSessionPersister
    {
        private readonly Dictionary<ItemType, GridSettingsCollection> _gridState;

        public GridSettingsSessionPersister()
        {
            _gridState = new Dictionary<ItemType, GridSettingsCollection>();
        }

        private Dictionary<ItemType, GridSettingsCollection> GridState { get { return _gridState; } }

        public void SetGridState(ItemType gridType, String sortExpressions, Int32 currentPageIndex)
        {
            // An existing entry is changed in place, so its other settings stay as they were.
            if (GridState.ContainsKey(gridType))
            {
                GridState[gridType].CurrentPageIndex = currentPageIndex;
            }
            else
            {
                GridState.Add(gridType, new GridSettingsCollection() { CurrentPageIndex = currentPageIndex });
            }
        }

        public GridSettingsCollection GetGridState(ItemType gridType)
        {
            if (GridState.ContainsKey(gridType))
                return GridState[gridType];
            // Null means nothing was stored for this grid type, so callers must check for it.
            return null;
        }
    }
}
