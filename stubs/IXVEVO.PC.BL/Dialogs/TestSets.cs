// Stand-in for the server's test lab: test-set folders, test sets and the tests placed in them (Seed/dialogs.json), changed in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.Common.Exceptions;
using GenericNode = IXVEVO.PC.Web.UI.GenericTree.Node;

namespace IXVEVO.PC.BL.TestSets
{
    public partial interface ITestSet
    {
        int ID { get; }
        string Name { get; }
    }

    public partial interface ITestSetFolder
    {
        int ID { get; }
        string Name { get; }
        /// <summary>-1 for the root folder.</summary>
        int ParentId { get; }
    }

    public partial class TestSet : ITestSet, ITestSetFolder
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITestSetPresenter
    {
        /// <summary>The new test set's id; throws when the folder has an item of that name.</summary>
        int CreateNewTestSet(string name, string description, int parentId);
        /// <summary>The new folder's id, or -1 when the folder has an item of that name.</summary>
        int CreateNewTestSetFolder(string name, string description, int parentId);
        ITestSetFolder GetTestSetFolder(int id);
        ITestSet GetTestSet(int id);
        /// <summary>Puts the test in the test set; the new test instance's id.</summary>
        int CreateTestInstance(int testSetId, int testId, string userName);
        /// <summary>"Root\Folder\Set": the names from the root down to the test set.</summary>
        string GetTestSetsTreeFullPath(int testSetId);
        void SetSelectedTestSetNode(string uniqueId);
        /// <summary>The node that SetSelectedTestSetNode chose, or null.</summary>
        Common.Node GetSelectedTestSetNodes();
        /// <summary>True when the tree must show the presenter's selected node rather than the user's.</summary>
        bool OverrideUserSelectionTestSet { get; set; }
        /// <summary>Makes the next IsBindNeeded true.</summary>
        void Refresh();
        bool IsBindNeeded();
        GenericNode[] GetTestLabNodes();
        bool Rename(int id, int parentId, string newName);
        bool RenameFolder(int id, int parentId, string newName);
        /// <summary>The test that the dashboard shows.</summary>
        int SelectedTest_Id { get; set; }
        TestSetPermissions Permissions { get; }
    }

    public partial class TestSetPermissions
    {
        public bool IsAllowCreateTestInstance
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("TestSet", "Update"); }
        }

        public bool IsAllowRemoveTestInstance
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("TestSet", "Delete"); }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class TestSetPresenter : Api.ITestSetPresenter
    {
        private int _boundVersion = -1;
        private string _selectedNodeUniqueId;

        public bool OverrideUserSelectionTestSet { get; set; }
        public int SelectedTest_Id { get; set; }

        public Api.TestSetPermissions Permissions
        {
            get { return new Api.TestSetPermissions(); }
        }

        private static List<TestSetRecord> Sets
        {
            get { return DialogsData.Data.TestSets; }
        }

        public int CreateNewTestSet(string name, string description, int parentId)
        {
            lock (StandInData.Sync)
            {
                var record = Add(name, description, parentId, "test-set");
                if (record == null)
                    throw new PCException(string.Format("The test set {0} could not be created.", name));
                return record.Id;
            }
        }

        public int CreateNewTestSetFolder(string name, string description, int parentId)
        {
            lock (StandInData.Sync)
            {
                var record = Add(name, description, parentId, "test-set-folder");
                return record == null ? -1 : record.Id;
            }
        }

        private static TestSetRecord Add(string name, string description, int parentId, string type)
        {
            if (string.IsNullOrWhiteSpace(name) || !Sets.Any(s => s.Id == parentId && s.IsFolder) || NameTaken(parentId, name, -1))
                return null;
            var record = new TestSetRecord { Id = StandInData.NewId(), ParentId = parentId, Name = name, Description = description, Type = type };
            Sets.Add(record);
            DialogsData.Version++;
            return record;
        }

        private static bool NameTaken(int parentId, string name, int exceptId)
        {
            return Sets.Any(s => s.ParentId == parentId && s.Id != exceptId && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ITestSetFolder GetTestSetFolder(int id)
        {
            return Find(id, true);
        }

        public ITestSet GetTestSet(int id)
        {
            return Find(id, false);
        }

        private static TestSet Find(int id, bool folder)
        {
            lock (StandInData.Sync)
            {
                var record = Sets.FirstOrDefault(s => s.Id == id && s.IsFolder == folder);
                return record == null ? null : new TestSet { ID = record.Id, Name = record.Name, ParentId = record.ParentId };
            }
        }

        public int CreateTestInstance(int testSetId, int testId, string userName)
        {
            lock (StandInData.Sync)
                return AddInstance(testSetId, testId, userName);
        }

        /// <summary>A new instance of an existing test in an existing test set, else -1.</summary>
        internal static int AddInstance(int testSetId, int testId, string userName)
        {
            var test = DialogsData.FindTest(testId);
            if (test == null || test.IsFolder || !Sets.Any(s => s.Id == testSetId && !s.IsFolder))
                return -1;
            var instance = new InstanceRecord { Id = StandInData.NewId(), TestSetId = testSetId, TestId = testId, Responsible = userName };
            DialogsData.Data.Instances.Add(instance);
            DialogsData.Version++;
            return instance.Id;
        }

        public string GetTestSetsTreeFullPath(int testSetId)
        {
            lock (StandInData.Sync)
            {
                var record = Sets.FirstOrDefault(s => s.Id == testSetId && !s.IsFolder);
                if (record == null)
                    throw new PCException(string.Format("Test set {0} was not found.", testSetId));
                var names = new List<string>();
                for (var current = record; current != null; current = Sets.FirstOrDefault(s => s.Id == current.ParentId && s.Id != current.Id))
                    names.Insert(0, current.Name);
                return string.Join("\\", names);
            }
        }

        public void SetSelectedTestSetNode(string uniqueId)
        {
            _selectedNodeUniqueId = uniqueId;
        }

        public Common.Node GetSelectedTestSetNodes()
        {
            if (_selectedNodeUniqueId == null)
                return null;
            var parts = _selectedNodeUniqueId.Split(':');
            return new Common.Node { Type = parts[0], Id = parts.Length > 1 ? parts[1] : null };
        }

        public void Refresh()
        {
            _boundVersion = -1;
        }

        public bool IsBindNeeded()
        {
            return _boundVersion != DialogsData.Version;
        }

        public GenericNode[] GetTestLabNodes()
        {
            lock (StandInData.Sync)
            {
                _boundVersion = DialogsData.Version;
                return Sets.Where(s => s.ParentId == -1).Select(ToNode).ToArray();
            }
        }

        private static GenericNode ToNode(TestSetRecord record)
        {
            return new GenericNode
            {
                Id = record.Id.ToString(),
                Text = record.Name,
                Type = record.Type,
                Children = Sets.Where(s => s.ParentId == record.Id && s.Id != record.Id).OrderBy(s => !s.IsFolder).ThenBy(s => s.Name).Select(ToNode).ToList()
            };
        }

        public bool Rename(int id, int parentId, string newName)
        {
            return Rename(id, parentId, newName, false);
        }

        public bool RenameFolder(int id, int parentId, string newName)
        {
            return Rename(id, parentId, newName, true);
        }

        private static bool Rename(int id, int parentId, string newName, bool folder)
        {
            lock (StandInData.Sync)
            {
                var record = Sets.FirstOrDefault(s => s.Id == id && s.ParentId == parentId && s.IsFolder == folder);
                if (record == null || string.IsNullOrWhiteSpace(newName) || NameTaken(parentId, newName, id))
                    return false;
                record.Name = newName;
                DialogsData.Version++;
                return true;
            }
        }
    }
}

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>The test lab as a tree: test-set folders and test sets ("hp.pc.test-set.performance").</summary>
    public partial interface ITestSetsTreeBL : ITreeBL
    {
    }

    public partial class TestSetsTreeBL : ITestSetsTreeBL
    {
        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.TestSets.FirstOrDefault(s => s.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(record, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Node Build(TestSetRecord record, int levels, bool foldersOnly)
        {
            Node node = record.IsFolder ? (Node)new Folder() : new Item { Type = "hp.pc.test-set.performance" };
            node.ID = record.Id;
            node.Name = record.Name;
            if (levels > 0)
                foreach (var child in DialogsData.Data.TestSets.Where(s => s.ParentId == record.Id && s.Id != record.Id && (!foldersOnly || s.IsFolder)).OrderBy(s => s.Name))
                    node.Children.Add(Build(child, levels - 1, foldersOnly));
            return node;
        }
    }
}
