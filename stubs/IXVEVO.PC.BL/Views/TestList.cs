// Stand-in for what the test list view reads of a test instance beyond the dialogs' part: its version, check-out and last run state.
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface ITestInstance
    {
        /// <summary>The test's last version ("" when the test keeps none).</summary>
        string VersionNumber { get; }
        string CheckoutBy { get; }
        bool IsCheckedOut { get; }
        bool IsCheckedOutByMe { get; }
        /// <summary>The state of the instance's last run ("" before its first run).</summary>
        string TestStatus { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class TestInstance
    {
        private BL.Tests.TestEntity Test
        {
            get { return new BL.Tests.TestBL().TryGet(TestId) as BL.Tests.TestEntity; }
        }

        public string VersionNumber
        {
            get { return ""; }
        }

        public string CheckoutBy
        {
            get { return IsCheckedOut ? Test.VcUserName : ""; }
        }

        public bool IsCheckedOut
        {
            get { return Test != null && !string.IsNullOrEmpty(Test.VcUserName); }
        }

        public bool IsCheckedOutByMe
        {
            get { return IsCheckedOut && Test.VcUserName == Security.SSO.AppContext.Current.UserName; }
        }

        public string TestStatus
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var run = BL.StandIn.RunData.All.Where(r => r.TestInstanceId == Id).OrderByDescending(r => r.Id).FirstOrDefault();
                    return run == null ? "" : run.State;
                }
            }
        }
    }
}
