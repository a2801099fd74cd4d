// Stand-in for the dashboard presenter's versioning switch.
using System;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Presentation.Api;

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
