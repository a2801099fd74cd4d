// Stand-in for what the dashboard's page and views ask of the server's session presenter: the perspective's queued scripts, refresh of a view, the selections, and each view's list with its delete.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>An event of the log as the event-log view lists it.</summary>
    public partial interface IEventLog
    {
        int Id { get; }
        string Description { get; }
        string User { get; }
        DateTime Time { get; }
    }

    public partial class EventLogView : IEventLog
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string User { get; set; }
        public DateTime Time { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        /// <summary>Scripts that the dashboard runs once when it opens next.</summary>
        IList<string> JavaScriptToRun { get; }
        void ClearJavaScriptToRun();
        /// <summary>The address of the test-management client the dashboard was opened from.</summary>
        string ExternalUrl { get; }
        /// <summary>Ask the user for a test set when the test-lab perspective opens.</summary>
        bool IsNeedToSelectTestSet { get; set; }
        /// <summary>What refreshes a view of the kind: the presenter's selections that the view's list depends on are read again.</summary>
        Action GetRefreshMethod(ItemType itemType);
        int SelectedTestInstanceId { get; }
        void SetSelectedTestInstance(int testInstanceId);
        void SetSelectedTestSet(int testSetId);
    }

    public partial interface IDashboardPresenter
    {
        int TemplateId { get; set; }
    }

    public partial interface ITestSetPresenter
    {
        string SelectedTestName { get; }
        /// <summary>Removes the selected test from its test set.</summary>
        void Delete();
        /// <summary>The icon of a run state.</summary>
        string GetRunStatusIcon(string runState);
    }

    public partial interface ITasksPresenter
    {
        /// <summary>The progress cell's text: the progress and the description.</summary>
        string GetTaskMessage(string progress, string description);
    }

    public partial interface IEventLogPresenter
    {
        bool IsBindNeeded();
        IList<IEventLog> Get(object grid, EventLogType type);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private readonly List<string> _javaScriptToRun = new List<string>();

        public IList<string> JavaScriptToRun
        {
            get { return _javaScriptToRun; }
        }

        public void ClearJavaScriptToRun()
        {
            _javaScriptToRun.Clear();
        }

        public string ExternalUrl
        {
            get { return ""; }
        }

        public bool IsNeedToSelectTestSet { get; set; }

        public Action GetRefreshMethod(ItemType itemType)
        {
            return () => _bindNeeded = true;
        }

        private bool _bindNeeded = true;

        bool Api.IEventLogPresenter.IsBindNeeded()
        {
            return true;
        }

        IList<IEventLog> Api.IEventLogPresenter.Get(object grid, EventLogType type)
        {
            int total;
            return MatchingColumnFilters(((Api.IEventLogPresenter)this).EventLog_GetByRelated(1, int.MaxValue, out total, type)
                .Select(e => (IEventLog)new EventLogView { Id = e.Id, Description = e.Description, User = e.User, Time = e.Time }));
        }

        public string GetTaskMessage(string progress, string description)
        {
            return string.IsNullOrEmpty(progress) ? description : string.Format("{0}% {1}", progress, description);
        }
    }

    public partial class TestSetPresenter
    {
        public string SelectedTestName
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == SelectedTestInstanceId);
                    return instance == null ? null : new BL.Tests.TestBL().TryGet(instance.TestId) is BL.Tests.ITest test ? test.Name : null;
                }
            }
        }

        public void Delete()
        {
            lock (StandInData.Sync)
                DialogsData.Data.Instances.RemoveAll(i => i.Id == SelectedTestInstanceId);
            SetSelectedTestInstance(-1);
        }

        public string GetRunStatusIcon(string runState)
        {
            return string.IsNullOrEmpty(runState) ? "" : "../Images/OneVoice/" + runState.Replace(" ", "") + "_16.png";
        }
    }
}

