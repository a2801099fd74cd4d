// Stand-in for the server presentation layer's test plan: folders and tests of Seed/testplan.json, created and renamed in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.UI.GenericTree;

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITestPlanPresenter
    {
        /// <summary>Creates a performance test in the folder (and, when asked, puts it in the test set); -1 when it can't.</summary>
        int Create(int testSetId, int parentId, string testName, string userName, bool addToTestSet);
        /// <summary>As Create, for a test made from a production-analysis data set.</summary>
        int Create(int dataSetId, int testSetId, int parentId, string testName, string userName, bool addToTestSet);
        /// <summary>The new folder's id, or -1 when the parent has an item of that name.</summary>
        int CreateNewTestFolder(string name, int parentId);
        void SetSelectedNode(string uniqueId);
        /// <summary>True when the tree must show the presenter's selected node rather than the user's.</summary>
        bool OverrideUserSelection { get; set; }
        bool IsBindNeeded();
        Node[] GetTestPlanNodes();
        bool Rename(int id, string newName);
        bool RenameFolder(int id, int parentId, string newName);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class TestPlanPresenter : Api.ITestPlanPresenter
    {
        private int _boundVersion = -1;

        public bool OverrideUserSelection { get; set; }
        public string SelectedNodeUniqueId { get; private set; }

        public int Create(int testSetId, int parentId, string testName, string userName, bool addToTestSet)
        {
            return CreateTest(testSetId, parentId, testName, userName, addToTestSet, null);
        }

        public int Create(int dataSetId, int testSetId, int parentId, string testName, string userName, bool addToTestSet)
        {
            return CreateTest(testSetId, parentId, testName, userName, addToTestSet, dataSetId);
        }

        private static int CreateTest(int testSetId, int parentId, string testName, string userName, bool addToTestSet, int? dataSetId)
        {
            lock (StandInData.Sync)
            {
                var entry = Add(parentId, testName, "PERFORMANCE-TEST");
                if (entry == null)
                    return -1;
                if (DialogsData.IsVersioningEnabled)
                {
                    DialogsData.SetProperty(entry, "VcUserName", userName);
                    DialogsData.SetProperty(entry, "Version", 1);
                }
                if (dataSetId.HasValue)
                    DialogsData.SetProperty(entry, "DataSetId", dataSetId.Value);
                if (addToTestSet)
                    TestSetPresenter.AddInstance(testSetId, entry.Id, userName);
                return entry.Id;
            }
        }

        public int CreateNewTestFolder(string name, int parentId)
        {
            lock (StandInData.Sync)
            {
                var entry = Add(parentId, name, "test-folder");
                return entry == null ? -1 : entry.Id;
            }
        }

        /// <summary>A new entry under an existing folder, or null when the folder has an item of that name.</summary>
        private static TreeEntry Add(int parentId, string name, string type)
        {
            var parent = TestPlanData.Entries.FirstOrDefault(e => e.Id == parentId && e.IsFolder);
            if (parent == null || string.IsNullOrWhiteSpace(name) || NameTaken(parentId, name, 0))
                return null;
            var entry = new TreeEntry { Id = StandInData.NewId(), ParentId = parentId, Name = name, Type = type };
            TestPlanData.Entries.Add(entry);
            DialogsData.Version++;
            return entry;
        }

        private static bool NameTaken(int parentId, string name, int exceptId)
        {
            return TestPlanData.Entries.Any(e => e.ParentId == parentId && e.Id != exceptId && string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void SetSelectedNode(string uniqueId)
        {
            SelectedNodeUniqueId = uniqueId;
        }

        public bool IsBindNeeded()
        {
            return _boundVersion != DialogsData.Version;
        }

        public Node[] GetTestPlanNodes()
        {
            lock (StandInData.Sync)
            {
                _boundVersion = DialogsData.Version;
                var entries = TestPlanData.Entries;
                return entries.OrderBy(e => !e.IsFolder).ThenBy(e => e.Name).Select(e => ToNode(e, entries)).ToArray();
            }
        }

        private static Node ToNode(TreeEntry entry, List<TreeEntry> entries)
        {
            var vcUser = DialogsData.Property(entry, "VcUserName");
            return new Node
            {
                Id = entry.Id.ToString(),
                Text = entry.Name,
                Type = entry.Type,
                ParentId = entry.ParentId.ToString(),
                ParentType = "test-folder",
                IsCheckedOut = vcUser != null,
                IsLocked = vcUser != null && Security.SSO.AppContext.Current != null && vcUser != Security.SSO.AppContext.Current.UserName
            };
        }

        public bool Rename(int id, string newName)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
                return entry != null && Rename(entry, newName);
            }
        }

        public bool RenameFolder(int id, int parentId, string newName)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && e.ParentId == parentId && e.IsFolder);
                return entry != null && Rename(entry, newName);
            }
        }

        private static bool Rename(TreeEntry entry, string newName)
        {
            if (string.IsNullOrWhiteSpace(newName) || NameTaken(entry.ParentId, newName, entry.Id))
                return false;
            entry.Name = newName;
            DialogsData.Version++;
            return true;
        }
    }
}
