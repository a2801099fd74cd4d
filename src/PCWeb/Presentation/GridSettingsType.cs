/*
 * Bit flags for grid settings; All is its own bit (32), not the union
 * Paging|Sorting|Filtering|Grouping|ColumnSettings (31).
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    [Flags]
    public enum GridSettingsType
    {
        Paging = 1,
        Sorting = 2,
        Filtering = 4,
        Grouping = 8,
        ColumnSettings = 16,
        All = 32
    }
}
