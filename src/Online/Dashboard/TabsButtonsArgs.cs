/*
 * Event data holding the index of the tab button the user selected.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public class TabsButtonsArgs : EventArgs
    {
        public int SelectedIndex { get; internal set; }
    }
}
