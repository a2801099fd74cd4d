// Stand-in for the server presentation layer's test-plan and test-lab trees as the dashboard's tree service edits them: delete, copy and move of folders, scripts and tests, test sets and their instances, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.UI.GenericTree
{
    public partial class Node
    {
        /// <summary>The parent's id and type: a flat list of nodes is hung under their parents by these.</summary>
        public string ParentId { get; set; }
        public string ParentType { get; set; }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>Copy and move within the stand-in's folder trees (test plan, test resources, topologies).</summary>
    public static class TreeEdits
    {
        /// <summary>The name itself when free, else "Copy of name", "Copy of name (2)", ...</summary>
        public static string FreeName(string name, Func<string, bool> taken)
        {
            var candidate = name;
            for (var n = 1; taken(candidate); n++)
                candidate = "Copy of " + name + (n > 1 ? " (" + n + ")" : "");
            return candidate;
        }

        /// <summary>True when the folder is the item or lies below it.</summary>
        public static bool IsWithin<T>(List<T> all, Func<T, int> id, Func<T, int> parentId, T item, int folderId)
        {
            for (var current = all.FirstOrDefault(r => id(r) == folderId); current != null; current = all.FirstOrDefault(r => id(r) == parentId(current) && id(r) != id(current)))
                if (id(current) == id(item))
                    return true;
            return false;
        }

        /// <summary>The item and everything below it.</summary>
        public static List<T> Subtree<T>(List<T> all, Func<T, int> id, Func<T, int> parentId, T item)
        {
            var result = new List<T> { item };
            for (var i = 0; i < result.Count; i++)
                result.AddRange(all.Where(r => parentId(r) == id(result[i]) && id(r) != id(result[i])));
            return result;
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITestPlanPresenter
    {
        /// <summary>Deletes the folder with all it holds; false for the root folder or an unknown one.</summary>
        bool DeleteTestFolder(int id);
        /// <summary>Deletes the performance test and its instances; throws when there is none.</summary>
        void DeleteTest(int id);
        /// <summary>Deletes the script (VuGen, QuickTest, JMeter, service test); false when a test runs it or there is none.</summary>
        bool DeleteScript(int id);
        bool DeleteQTPScript(int id);
        bool DeleteJMeterScript(int id);
        bool DeleteST(int id);
        /// <summary>Pastes a copy of the item (a folder with all it holds) into the folder.</summary>
        void Copy(int id, int parentId, string nodeType);
        /// <summary>Moves the item into the folder: 0 when done, 6 when the folder has an item of that name, 1 when it can't go there.</summary>
        int Update(int id, int parentId, string nodeType);
    }

    public partial interface IScriptsPresenter
    {
        bool IsUsedInTests(int scriptId);
    }

    public partial interface ITestSetPresenter
    {
        bool ContainsTestInstances(int testSetId);
        /// <summary>True when the project has a test set.</summary>
        bool IsPCTestSetExists();
        /// <summary>Deletes the folder with its test sets and their instances; false for the root or an unknown folder.</summary>
        bool DeleteTestSetFolder(int id);
        bool DeleteTestSet(int id);
        void DeleteSpecificInstance(int testInstanceId);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class TestPlanPresenter
    {
        private static List<TreeEntry> Entries
        {
            get { return TestPlanData.Entries; }
        }

        private static TreeEntry Find(int id, bool folder)
        {
            return Entries.FirstOrDefault(e => e.Id == id && e.IsFolder == folder);
        }

        public bool DeleteTestFolder(int id)
        {
            lock (StandInData.Sync)
            {
                var folder = Find(id, true);
                if (folder == null || folder.ParentId == 0)
                    return false;
                foreach (var entry in TreeEdits.Subtree(Entries, e => e.Id, e => e.ParentId, folder))
                    Remove(entry);
                return true;
            }
        }

        public void DeleteTest(int id)
        {
            lock (StandInData.Sync)
            {
                var test = Entries.FirstOrDefault(e => e.Id == id && e.Type == "PERFORMANCE-TEST");
                if (test == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", id));
                Remove(test);
            }
        }

        public bool DeleteScript(int id)
        {
            return DeleteScript(id, "DB-TEST");
        }

        public bool DeleteQTPScript(int id)
        {
            return DeleteScript(id, "QUICKTEST_TEST");
        }

        public bool DeleteJMeterScript(int id)
        {
            return DeleteScript(id, "JMETER-TEST");
        }

        public bool DeleteST(int id)
        {
            return DeleteScript(id, "SERVICE-TEST");
        }

        private static bool DeleteScript(int id, string type)
        {
            lock (StandInData.Sync)
            {
                var script = Entries.FirstOrDefault(e => e.Id == id && e.Type == type);
                if (script == null || new ScriptsPresenter().IsUsedInTests(id))
                    return false;
                Remove(script);
                return true;
            }
        }

        private static void Remove(TreeEntry entry)
        {
            Entries.Remove(entry);
            ScriptData.Data.TestScripts.Remove(entry.Id);
            DialogsData.Data.Instances.RemoveAll(i => i.TestId == entry.Id);
            DialogsData.Version++;
        }

        public void Copy(int id, int parentId, string nodeType)
        {
            lock (StandInData.Sync)
            {
                var item = Find(id, nodeType == "test-folder");
                if (item != null && Find(parentId, true) != null && !TreeEdits.IsWithin(Entries, e => e.Id, e => e.ParentId, item, parentId))
                    CopyEntry(item, parentId, TreeEdits.FreeName(item.Name, name => NameTaken(parentId, name, 0)));
            }
        }

        private static void CopyEntry(TreeEntry source, int parentId, string name)
        {
            var copy = new TreeEntry { Id = StandInData.NewId(), ParentId = parentId, Name = name, Type = source.Type, Description = source.Description };
            if (source.Properties != null)
                copy.Properties = source.Properties.Where(p => p.Key != "VcUserName").ToDictionary(p => p.Key, p => p.Value);
            Entries.Add(copy);
            List<int> scripts;
            if (ScriptData.Data.TestScripts.TryGetValue(source.Id, out scripts))
                ScriptData.Data.TestScripts[copy.Id] = scripts.ToList();
            foreach (var child in Entries.Where(e => e.ParentId == source.Id && e.Id != source.Id).ToList())
                CopyEntry(child, copy.Id, child.Name);
            DialogsData.Version++;
        }

        public int Update(int id, int parentId, string nodeType)
        {
            lock (StandInData.Sync)
            {
                var item = Find(id, nodeType == "test-folder");
                if (item == null || Find(parentId, true) == null || TreeEdits.IsWithin(Entries, e => e.Id, e => e.ParentId, item, parentId))
                    return 1;
                if (NameTaken(parentId, item.Name, item.Id))
                    return 6;
                item.ParentId = parentId;
                DialogsData.Version++;
                return 0;
            }
        }
    }

    public partial class ScriptsPresenter
    {
        public bool IsUsedInTests(int scriptId)
        {
            return GetTestsRelatedByScriptId(scriptId).Any();
        }
    }

    public partial class TestSetPresenter
    {
        public bool ContainsTestInstances(int testSetId)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Instances.Any(i => i.TestSetId == testSetId);
        }

        public bool IsPCTestSetExists()
        {
            lock (StandInData.Sync)
                return Sets.Any(s => !s.IsFolder);
        }

        public bool DeleteTestSetFolder(int id)
        {
            lock (StandInData.Sync)
            {
                var folder = Sets.FirstOrDefault(s => s.Id == id && s.IsFolder);
                if (folder == null || folder.ParentId == -1)
                    return false;
                foreach (var set in TreeEdits.Subtree(Sets, s => s.Id, s => s.ParentId, folder))
                    RemoveSet(set);
                return true;
            }
        }

        public bool DeleteTestSet(int id)
        {
            lock (StandInData.Sync)
            {
                var set = Sets.FirstOrDefault(s => s.Id == id && !s.IsFolder);
                if (set == null)
                    return false;
                RemoveSet(set);
                return true;
            }
        }

        private static void RemoveSet(TestSetRecord set)
        {
            Sets.Remove(set);
            DialogsData.Data.Instances.RemoveAll(i => i.TestSetId == set.Id);
            DialogsData.Version++;
        }

        public void DeleteSpecificInstance(int testInstanceId)
        {
            lock (StandInData.Sync)
            {
                DialogsData.Data.Instances.RemoveAll(i => i.Id == testInstanceId);
                DialogsData.Version++;
            }
        }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public partial class DateRange
    {
        /// <summary>Every day up to the end of today.</summary>
        public static DateRange TillToday
        {
            get { return new DateRange { End = DateTime.Today.AddDays(1).AddTicks(-1) }; }
        }
    }
}

namespace IXVEVO.PC.Web.Data.Fetchers
{
    /// <summary>Reads the items of a business-layer list.</summary>
    public abstract partial class Fetcher<TItem, TBL>
    {
        /// <summary>The items of the days in the range.</summary>
        public abstract IEnumerable<TItem> Get(Platform.Common.DateRange range);
    }
}

namespace IXVEVO.PC.Web.Data.Fetchers.Runs
{
    /// <summary>The project's runs; a run that has not started yet counts as one of today.</summary>
    public partial class RunsFetcher : Fetcher<BL.Runs.IRun, BL.Runs.IRunBL>
    {
        public override IEnumerable<BL.Runs.IRun> Get(Platform.Common.DateRange range)
        {
            lock (StandInData.Sync)
                return RunData.All.Where(r => range.Contains(r.StartTime ?? DateTime.Now)).Select(BL.Runs.Run.From).ToList();
        }
    }
}
