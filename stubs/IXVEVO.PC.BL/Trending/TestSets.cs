// Stand-in for the server's test instances and test sets as the trend report's run chooser reads them (Seed/dialogs.json).
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.TestFolders;

namespace IXVEVO.PC.BL.TestInstances
{
    /// <summary>A test of a test set.</summary>
    public partial interface ITestInstance
    {
        int ID { get; }
        int TestId { get; }
        int TestSetId { get; }
    }

    public partial interface ITestInstanceBL
    {
        IEnumerable<ITestInstance> Get();
    }

    public partial class TestInstance : ITestInstance
    {
        public int ID { get; set; }
        public int TestId { get; set; }
        public int TestSetId { get; set; }
    }

    /// <summary>The project's test instances.</summary>
    public partial class TestInstanceBL : ITestInstanceBL
    {
        public IEnumerable<ITestInstance> Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Instances.Select(i => (ITestInstance)new TestInstance { ID = i.Id, TestId = i.TestId, TestSetId = i.TestSetId }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.TestSets
{
    public partial interface ITestSetBL
    {
        Result<string> GetFullPath(int id);
    }

    public partial class TestSetBL : ITestSetBL
    {
        /// <summary>The test set's folders and name from the root, joined by '\'.</summary>
        public Result<string> GetFullPath(int id)
        {
            var names = new List<string>();
            lock (StandInData.Sync)
                for (var set = DialogsData.Data.TestSets.FirstOrDefault(s => s.Id == id); set != null; set = DialogsData.Data.TestSets.FirstOrDefault(s => s.Id == set.ParentId))
                    names.Insert(0, set.Name);
            return new Result<string> { Data = string.Join("\\", names) };
        }
    }
}
