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
        ITestPlanPresenter GetTestPlanPresenter();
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
    public partial class Presenter : IDashboardPresenter
    {
        private readonly TestSetPresenter _testSetPresenter = new TestSetPresenter();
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
            return Test.Find(_testSetPresenter.SelectedTest_Id);
        }

        public bool Rename(string newName)
        {
            return _testPlanPresenter.Rename(_testSetPresenter.SelectedTest_Id, newName);
        }

        public ITestSetPresenter GetTestSetPresenter()
        {
            return _testSetPresenter;
        }

        public ITestPlanPresenter GetTestPlanPresenter()
        {
            return _testPlanPresenter;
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

namespace IXVEVO.PC.BL.Tests
{
    /// <summary>A test of the test plan.</summary>
    public partial interface ITest
    {
        int Id { get; }
        string Name { get; }
        /// <summary>The user who has the test checked out, or null.</summary>
        string VcUserName { get; }
    }

    public partial class Test : ITest
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string VcUserName { get; set; }

        /// <summary>The test-plan entry with that id, or null.</summary>
        public static Test Find(int id)
        {
            var entry = DialogsData.FindTest(id);
            return entry == null || entry.IsFolder ? null : new Test { Id = entry.Id, Name = entry.Name, VcUserName = DialogsData.Property(entry, "VcUserName") };
        }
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
                && string.Equals(test.VcUserName, Security.SSO.AppContext.Current.UserName, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
