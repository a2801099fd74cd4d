// Stand-in for the server presentation layer's production-analysis trees as the dashboard shows them: report and data-set folders in tree order, moves, deletes, a data set's creation date, the data sets of an application and the generic tree's nodes, kept in memory (Seed/dialogs.json).
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using GenericNode = IXVEVO.PC.Web.UI.GenericTree.Node;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>An item that the server stores under an id.</summary>
    public partial interface IResource
    {
        int Id { get; }
    }

    public partial interface IPALItem : IResource
    {
    }

    public partial interface IPALDataSet
    {
        /// <summary>When the data set was uploaded (null for a folder).</summary>
        DateTime? CreationDate { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class PALItem
    {
        DateTime? IPALDataSet.CreationDate
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var dataSet = IsNode ? PalData.DataSet(Id) : null;
                    return dataSet == null ? (DateTime?)null : dataSet.Created;
                }
            }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        /// <summary>The id of the root folder of the production-analysis trees.</summary>
        int ROOT_FOLDER_ID { get; }
    }

    public partial interface IPALDataSetPresenter
    {
        bool IsBindNeeded();
        /// <summary>The data-set tree from its root folders: types "DatasetFolder" and "Dataset".</summary>
        GenericNode[] GetPALDatasetsNodes();
        /// <summary>Deletes the selected data set, or the selected folder with what it holds; its folder becomes the selection.</summary>
        void DeleteSelectedPALDataSet();
        /// <summary>Moves the item into the folder dropped on (or beside the data set dropped on).</summary>
        void DragAndDropPALDataSet(int draggedId, int droppedId);
        /// <summary>The folders and the data sets of the application.</summary>
        IList<IPALDataSet> GetByApplicationId(int applicationId, bool includeEmptyFolders);
        /// <summary>The items in tree order: each folder's folders, then its data sets, by name.</summary>
        IList<IPALDataSet> GetTreeOrder(IList<IPALDataSet> dataSets);
    }

    public partial interface IPALReportPresenter
    {
        ICollection<IPALReport> Get();
        /// <summary>Deletes the selected report, or the selected folder with what it holds; its folder becomes the selection.</summary>
        void DeleteSelectedPALReport();
        void DragAndDropPALReport(int draggedId, int droppedId);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        int Api.IPresenter.ROOT_FOLDER_ID
        {
            get { return ROOT_FOLDER_ID; }
        }

        /// <summary>The stand-in's trees are read anew on each request.</summary>
        bool Api.IPALDataSetPresenter.IsBindNeeded()
        {
            return true;
        }

        public GenericNode[] GetPALDatasetsNodes()
        {
            lock (StandInData.Sync)
            {
                var items = DialogsData.Data.PALDataSets;
                return items.Where(i => !items.Any(p => p.Id == i.ParentId)).Select(i => ToNode(items, i)).ToArray();
            }
        }

        private static GenericNode ToNode(List<PalItemRecord> items, PalItemRecord item)
        {
            return new GenericNode
            {
                Id = item.Id.ToString(),
                Text = item.Name,
                Type = item.IsNode ? "Dataset" : "DatasetFolder",
                Children = TreeOrder(items.Where(i => i.ParentId == item.Id && i.Id != item.Id)).Select(i => ToNode(items, i)).ToList()
            };
        }

        private static IEnumerable<PalItemRecord> TreeOrder(IEnumerable<PalItemRecord> items)
        {
            return items.OrderBy(i => i.IsNode).ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase);
        }

        void Api.IPALDataSetPresenter.DeleteSelectedPALDataSet()
        {
            lock (StandInData.Sync)
            {
                var removed = DeleteItem(DialogsData.Data.PALDataSets, ref _selectedDataSetId);
                PalData.Data.DataSets.RemoveAll(d => removed.Contains(d.Id));
            }
        }

        public void DeleteSelectedPALReport()
        {
            lock (StandInData.Sync)
            {
                var removed = DeleteItem(DialogsData.Data.PALReports, ref _selectedReportId);
                PalData.Data.Reports.RemoveAll(r => removed.Contains(r.Id));
            }
        }

        /// <summary>Removes the item and all below it (never a root); the selection moves to its folder. The ids removed.</summary>
        private static HashSet<int> DeleteItem(List<PalItemRecord> items, ref int selectedId)
        {
            var id = selectedId;
            var item = items.FirstOrDefault(i => i.Id == id);
            var removed = new HashSet<int>();
            if (item == null || !items.Any(p => p.Id == item.ParentId))
                return removed;
            removed.Add(item.Id);
            for (var grown = true; grown; )
            {
                var below = items.Where(i => removed.Contains(i.ParentId) && !removed.Contains(i.Id)).Select(i => i.Id).ToList();
                grown = below.Count > 0;
                removed.UnionWith(below);
            }
            items.RemoveAll(i => removed.Contains(i.Id));
            selectedId = item.ParentId;
            return removed;
        }

        public void DragAndDropPALDataSet(int draggedId, int droppedId)
        {
            lock (StandInData.Sync)
                Move(DialogsData.Data.PALDataSets, draggedId, droppedId);
        }

        public void DragAndDropPALReport(int draggedId, int droppedId)
        {
            lock (StandInData.Sync)
                Move(DialogsData.Data.PALReports, draggedId, droppedId);
        }

        /// <summary>A folder can't go into itself or below itself, and no two items of a folder share a name.</summary>
        private static void Move(List<PalItemRecord> items, int draggedId, int droppedId)
        {
            var dragged = items.FirstOrDefault(i => i.Id == draggedId);
            var dropped = items.FirstOrDefault(i => i.Id == droppedId);
            if (dragged == null || dropped == null || !items.Any(p => p.Id == dragged.ParentId))
                return;
            var folderId = dropped.IsNode ? dropped.ParentId : dropped.Id;
            for (var f = items.FirstOrDefault(i => i.Id == folderId); f != null; f = items.FirstOrDefault(i => i.Id == f.ParentId))
                if (f.Id == dragged.Id)
                    return;
            if (items.Any(i => i.ParentId == folderId && i.Id != dragged.Id && string.Equals(i.Name, dragged.Name, StringComparison.OrdinalIgnoreCase)))
                return;
            dragged.ParentId = folderId;
        }

        public IList<IPALDataSet> GetByApplicationId(int applicationId, bool includeEmptyFolders)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.PALDataSets.Where(i => !i.IsNode || (PalData.DataSet(i.Id) != null && PalData.DataSet(i.Id).ApplicationId == applicationId))
                    .Select(i => (IPALDataSet)Web.Model.Impl.PALItem.From(i)).ToList();
        }

        public IList<IPALDataSet> GetTreeOrder(IList<IPALDataSet> dataSets)
        {
            var ordered = new List<IPALDataSet>();
            Action<int> add = null;
            add = parentId =>
            {
                foreach (var item in dataSets.Where(d => d.ParentID == parentId && d.Id != parentId).OrderBy(d => d.IsNode).ThenBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                {
                    ordered.Add(item);
                    add(item.Id);
                }
            };
            foreach (var root in dataSets.Where(d => !dataSets.Any(p => p.Id == d.ParentID)))
            {
                ordered.Add(root);
                add(root.Id);
            }
            return ordered;
        }

        ICollection<IPALReport> Api.IPALReportPresenter.Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.PALReports.Select(i => (IPALReport)Web.Model.Impl.PALItem.From(i)).ToList();
        }
    }
}
