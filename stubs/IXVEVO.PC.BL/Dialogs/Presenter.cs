// Stand-in for the server presentation layer's session presenter: it hands out one sub-presenter of each kind and keeps the session's selections.
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Presentation.Api;

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        /// <summary>The perspective that the dashboard shows.</summary>
        int TemplateId { get; set; }
        string SelectedTestName { get; }
        ITest GetSelectedTest();
        /// <summary>Renames the selected test; false when a test beside it has that name.</summary>
        bool Rename(string newName);
        ITestSetPresenter GetTestSetPresenter();
        IDashboardPresenter GetDashboardPresenter();
    }

    public partial interface IDashboardPresenter
    {
        int ClientHeight { get; set; }
        int ClientWidth { get; set; }
        bool IsVersioningEnabled();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    /// <summary>The session presenter is also the session's test-set presenter: the services cast it to ITestSetPresenter.</summary>
    public partial class Presenter : TestSetPresenter, IDashboardPresenter
    {
        private readonly TestPlanPresenter _testPlanPresenter = new TestPlanPresenter();

        public Presenter()
        {
            TemplateId = 1;
        }

        public int TemplateId { get; set; }
        public int ClientHeight { get; set; }
        public int ClientWidth { get; set; }

        public string SelectedTestName
        {
            get
            {
                var test = GetSelectedTest();
                return test == null ? null : test.Name;
            }
        }

        public ITest GetSelectedTest()
        {
            var test = new TestBL().TryGet(SelectedTest_Id) as TestEntity;
            if (test != null && test.VcUserName != null)
                test.VcStatus = test.VcUserName == Security.SSO.AppContext.Current.UserName ? BL.Versions.VcStatus.CheckedOut.ToString() : BL.Versions.VcStatus.Checkedin.ToString();
            return test;
        }

        public bool Rename(string newName)
        {
            return _testPlanPresenter.Rename(SelectedTest_Id, newName);
        }

        public ITestSetPresenter GetTestSetPresenter()
        {
            return this;
        }

        public IDashboardPresenter GetDashboardPresenter()
        {
            return this;
        }

        public bool IsVersioningEnabled()
        {
            return DialogsData.IsVersioningEnabled;
        }
    }
}

