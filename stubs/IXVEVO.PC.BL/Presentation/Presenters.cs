// Stand-in for the server's presentation layer: the session presenters that pages ask for their data.
using System;
using System.Collections;
using System.Collections.Generic;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Presentation.Api
{
    /// <summary>The session presenter of the site's dashboard and dialogs; each part adds the sub-presenters it asks for.</summary>
    public partial interface IPresenter
    {
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.IPresenter
    {
    }
}

namespace IXVEVO.PC.Web.Presentation.Layout
{
    /// <summary>The kinds of item lists whose grid state the session keeps.</summary>
    public enum ItemType
    {
        None,
        Run,
        TestSet,
        TestHost,
        Hosts,
        MonitorProfile,
        LastRunsGrid,
        TimeSlotCalendar,
        RecentRunsTest,
        RunResults,
        EventLog,
        AutHosts,
        ActiveRuns,
        ActiveTasks,
        TrendingGrid,
        Host, Reservation, FilterDefaultTemplate, IncidentList, ScriptList, StackViewConfigFiltering, Vuelta_System_Monitoring, SLA_Status, Executed_Testets, Detail_of_Selected_Assets,
        TestPlan, TestResources, AnalysisTemplates, Topologies, RelatedTopology, PALReports, PALDataSets, PALFlow, PALHomeScreen,
        ProjectWall, ProjectDocuments, Collaboration, Notes, RSS, WebPage, About, Downloads, WhatsNew, Perspectives,
        Trend, TestHistory, Main
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Api
{
    public partial interface IWorkloadPresenter
    {
        bool IsLocked { get; set; }
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Impl
{
    /// <summary>The designer's presenter of one load test.</summary>
    public partial class Presenter
    {
        /// <summary>The id of the designed load test.</summary>
        public int LoadTestId { get; protected set; }

        public Api.IWorkloadPresenter GetWorkloadPresenter()
        {
            return new WorkloadPresenter(LoadTestId);
        }

        /// <summary>Releases the lock that the designer holds on the load test.</summary>
        public static void UnlockDesignLoadTest(int loadTestId)
        {
            lock (StandInData.Sync)
                DesignLocks.Locked.Remove(loadTestId);
        }
    }

    internal partial class WorkloadPresenter : Api.IWorkloadPresenter
    {
        private readonly int _loadTestId;

        public WorkloadPresenter(int loadTestId)
        {
            _loadTestId = loadTestId;
        }

        public bool IsLocked
        {
            get
            {
                lock (StandInData.Sync)
                    return DesignLocks.Locked.Contains(_loadTestId);
            }
            set
            {
                lock (StandInData.Sync)
                    if (value)
                        DesignLocks.Locked.Add(_loadTestId);
                    else
                        DesignLocks.Locked.Remove(_loadTestId);
            }
        }
    }

    internal static class DesignLocks
    {
        /// <summary>The load tests that a designer session has locked.</summary>
        public static readonly HashSet<int> Locked = new HashSet<int>();
    }
}

namespace IXVEVO.PC.PAL.PresentationModel
{
    public static partial class PresenterManager
    {
        /// <summary>Releases the presenters a session kept (a presenter, or a collection of them).</summary>
        public static void CleanPresenters(object presenters)
        {
            var disposable = presenters as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                return;
            }
            var dictionary = presenters as IDictionary;
            if (dictionary != null)
            {
                foreach (var value in dictionary.Values)
                    CleanPresenters(value);
                dictionary.Clear();
            }
        }
    }
}

namespace IXVEVO.PC.BL.Test
{
    /// <summary>The server's test manager (no member is used by the site yet).</summary>
    public static partial class TestsManager
    {
    }
}

namespace IXVEVO.PC.BL.Workspace
{
    /// <summary>The workspace's timeslot specifications (no member is used by the site yet).</summary>
    public partial class TimeslotsSpecModelsInWorkspaceContainer
    {
    }
}

namespace IXVEVO.PC.Common.Exceptions
{
    [Serializable]
    public partial class PCException : Exception
    {
        public PCException(string message) : base(message) { }
        public PCException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace IXVEVO.PC.BL.RemoteExceptions
{
    [Serializable]
    public partial class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message) : base(message) { }
    }

    [Serializable]
    public partial class UserNotInProjectException : Exception
    {
        public UserNotInProjectException(string message) : base(message) { }
    }
}

namespace IXVEVO.PC.BL.RemoteExceptions.Exceptions
{
    /// <summary>The server refused the user's credentials.</summary>
    [Serializable]
    public partial class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
    }
}

namespace IXVEVO.PC.PCS.Common.Consts
{
    public static partial class CommonConstants
    {
        /// <summary>The header that a script's POST carries to show it comes from the site's own pages.</summary>
        public const string XSRF_HEADER = "X-XSRF-HEADER";
    }
}

namespace IXVEVO.PC.DAL
{
    [Serializable]
    public partial class DALException : Exception
    {
        public DALException(string message) : base(message) { }
    }
}

namespace IXVEVO.PC.LT.Design.Model.Workload
{
    /// <summary>A row of the designer's tables: its values by column name.</summary>
    public partial interface IRow
    {
        object this[string column] { get; }
    }
}

namespace IXVEVO.PC.BL.Topology
{
    /// <summary>The server's topology data (no member is used by the site yet).</summary>
    public partial class BLDtm
    {
    }
}
