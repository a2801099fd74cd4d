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
    }

    public partial class DialogsSeed
    {
        public List<string> VersionedProjects = new List<string>();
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

        /// <summary>Bumped on every change of the test plan or the test sets, so trees know when to rebind.</summary>
        public static int Version;

        public static bool IsVersioningEnabled
        {
            get
            {
                lock (StandInData.Sync)
                    return AppContext.Current != null && Data.VersionedProjects.Contains(AppContext.Current.Project);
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
