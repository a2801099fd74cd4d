// Stand-in for the server's scheduler of a designed test: when its groups start, run and stop.
using System;
using IXVEVO.PC.BL.StandIn;

namespace System.Web.UI.UserCtrls.Planner_Controls
{
    internal static class NamespaceAnchor
    {
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>The schedule of a design.</summary>
    public partial class DesignScheduler
    {
        /// <summary>The design's schedule is not the one of a running test.</summary>
        public bool IsRunTime
        {
            get { return false; }
        }
    }

    public partial class DesignLoadTest
    {
        private DesignScheduler _scheduler;

        public DesignScheduler Scheduler
        {
            get { return _scheduler ?? (_scheduler = new DesignScheduler()); }
        }
    }
}
