// Stand-in for the server's dashboard data behind the dialogs: perspectives, test sets and their test instances, and versioning, kept in memory from Seed/dialogs.json.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class TemplateRecord
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsTestLabTemplate { get; set; }
        public bool IsTimeslotTemplate { get; set; }
    }

    public partial class LayoutItemRecord
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Zone { get; set; }
    }

    /// <summary>A test set or a test-set folder ("test-set-folder"); the root folder has id 0 and parent -1.</summary>
    public partial class TestSetRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }

        public bool IsFolder
        {
            get { return Type == "test-set-folder"; }
        }
    }

    /// <summary>A test of the test plan placed in a test set.</summary>
    public partial class InstanceRecord
    {
        public int Id { get; set; }
        public int TestSetId { get; set; }
        public int TestId { get; set; }
        public string Responsible { get; set; }
    }

    /// <summary>What a load test demands of the lab; a test-plan test without a record demands 1 Vuser and a controller.</summary>
    public partial class TestDemandRecord
    {
        public TestDemandRecord()
        {
            Hosts = new List<string>();
        }

        public int Id { get; set; }
        public int Vusers { get; set; }
        public List<string> Hosts { get; set; }
        public string Controller { get; set; }
        public bool IsInvalid { get; set; }
    }

    /// <summary>A timeslot of a test instance; its times are minutes from the site's start.</summary>
    public partial class ReservationRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int TestInstanceId { get; set; }
        public int StartsInMinutes { get; set; }
        public int DurationInMinutes { get; set; }
        public int Hosts { get; set; }
        public int Vusers { get; set; }
        public int? PostRunAction { get; set; }
        public int? VUDs { get; set; }
    }

    public partial class DialogsSeed
    {
        public int VuserLimit;
        public int HostLimit;
        public List<TestDemandRecord> LoadTests = new List<TestDemandRecord>();
        public List<ReservationRecord> Reservations = new List<ReservationRecord>();
        public List<string> LayoutZones = new List<string>();
        public List<LayoutItemRecord> DefaultLayout = new List<LayoutItemRecord>();
        public List<TemplateRecord> Templates = new List<TemplateRecord>();
        public List<TestSetRecord> TestSets = new List<TestSetRecord>();
        public List<InstanceRecord> Instances = new List<InstanceRecord>();
    }

    public static partial class DialogsData
    {
        public static DialogsSeed Data
        {
            get { return StandInData.Get<DialogsSeed>("dialogs"); }
        }

        /// <summary>When the site started: the seed's timeslot times count from here.</summary>
        public static readonly System.DateTime Started = System.DateTime.Now;

        /// <summary>The test's demands (a default record for a test the seed does not name).</summary>
        public static TestDemandRecord LoadTest(int testId)
        {
            lock (StandInData.Sync)
            {
                var record = Data.LoadTests.FirstOrDefault(l => l.Id == testId);
                if (record == null)
                {
                    record = new TestDemandRecord { Id = testId, Vusers = 1, Hosts = new List<string> { "Controller: Dedicated" }, Controller = "controller1" };
                    Data.LoadTests.Add(record);
                }
                return record;
            }
        }

        /// <summary>Bumped on every change of the test plan or the test sets, so trees know when to rebind.</summary>
        public static int Version;

        public static bool IsVersioningEnabled
        {
            get
            {
                return PC.VcHelper.IsVersioningEnabled();
            }
        }

        public static TreeEntry FindTest(int id)
        {
            lock (StandInData.Sync)
                return TestPlanData.Entries.FirstOrDefault(e => e.Id == id);
        }

        /// <summary>A property of a test-plan entry, or null.</summary>
        public static string Property(TreeEntry entry, string name)
        {
            object value;
            return entry != null && entry.Properties != null && entry.Properties.TryGetValue(name, out value) && value != null ? value.ToString() : null;
        }

        public static void SetProperty(TreeEntry entry, string name, object value)
        {
            if (entry.Properties == null)
                entry.Properties = new Dictionary<string, object>();
            entry.Properties[name] = value;
        }
    }
}
