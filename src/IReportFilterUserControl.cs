/*
 * Declares what a report filter control must implement: accepting filter data as name-value pairs
 * and checking projects.
 */
using System.Collections.Specialized;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public interface IReportFilterUserControl
    {
        void SetFilter(NameValueCollection filterData);
        void CheckProjectsByUserSelection();
    }
}
