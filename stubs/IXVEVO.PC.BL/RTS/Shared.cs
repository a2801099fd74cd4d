// Stand-in for server types that other parts declare as well (tests, their check-out state, the dashboard's versioning switch); same members as there, to be joined when the parts are merged.
using System;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Presentation.Api;

namespace IXVEVO.PC.BL.Tests
{
    /// <summary>A test of the test plan.</summary>
    public partial interface ITest
    {
        int ID { get; }
        string Name { get; }
        /// <summary>The user who has the test checked out, or null.</summary>
        string VcUserName { get; }
    }

    public partial class Test : ITest
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string VcUserName { get; set; }
    }
}

namespace IXVEVO.PC.BL.Versions
{
    /// <summary>Check-out state of versioned entities.</summary>
    public static partial class VcHelper
    {
        public static bool IsCheckedOut(ITest test)
        {
            return test != null && !string.IsNullOrEmpty(test.VcUserName);
        }

        public static bool IsCheckedOutByMe(ITest test)
        {
            return IsCheckedOut(test) && Security.SSO.AppContext.Current != null
                && string.Equals(test.VcUserName, Security.SSO.AppContext.Current.UserName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        IDashboardPresenter GetDashboardPresenter();
    }

    public partial interface IDashboardPresenter
    {
        bool IsVersioningEnabled();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : IDashboardPresenter
    {
        public IDashboardPresenter GetDashboardPresenter()
        {
            return this;
        }

        /// <summary>True for the projects that Seed/rts.json names as versioned.</summary>
        public bool IsVersioningEnabled()
        {
            lock (StandInData.Sync)
                return Security.SSO.AppContext.Current != null && RtsData.Data.VersionedProjects.Contains(Security.SSO.AppContext.Current.Project);
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RtsSeed
    {
        public System.Collections.Generic.List<string> VersionedProjects = new System.Collections.Generic.List<string>();
    }
}
