// Stand-in for the server presentation layer's production analysis: data-set and report folders (Seed/dialogs.json), report copies, linked applications and the export of a run's data, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A production-analysis data set or report, or a folder of them (IsNode false); the roots have id 1000.</summary>
    public partial class PalItemRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsNode { get; set; }
        public string CreatedBy { get; set; }
    }

    public partial class LinkedAppRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A run's data exported for production analysis.</summary>
    public partial class PalExportRecord
    {
        public int RunId { get; set; }
        public string Description { get; set; }
        public int ApplicationId { get; set; }
    }

    public partial class TestDemandRecord
    {
        /// <summary>The scripts that the test's groups run.</summary>
        public List<int> Scripts { get; set; }
    }

    public partial class DialogsSeed
    {
        public List<PalItemRecord> PALDataSets = new List<PalItemRecord>();
        public List<PalItemRecord> PALReports = new List<PalItemRecord>();
        public List<LinkedAppRecord> LinkedApplications = new List<LinkedAppRecord>();
        public List<PalExportRecord> PALExports = new List<PalExportRecord>();
        public int SiSTemplates;
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A production-analysis data set or report, or a folder; IsNode is true for a data set or report, false for a folder.</summary>
    public partial interface IPALItem
    {
        int Id { get; }
        int ParentID { get; }
        string Name { get; }
        string Description { get; }
        bool IsNode { get; }
    }
}

namespace IXVEVO.PC.Web.Model
{
    public partial interface ILinkedApp
    {
        int Id { get; }
        string Name { get; }
        string Description { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class PALItem : IPALItem
    {
        public int Id { get; set; }
        public int ParentID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsNode { get; set; }

        internal static IPALItem From(PalItemRecord record)
        {
            return record == null ? null : new PALItem { Id = record.Id, ParentID = record.ParentId, Name = record.Name, Description = record.Description ?? "", IsNode = record.IsNode };
        }
    }

    public partial class LinkedApp : ILinkedApp
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPALDataSetPresenter
    {
        IPALItem SelectedDataSet { get; }
        int SelectedDataSetId { get; set; }
        /// <summary>Adds a folder beside the selected data set (or in the selected folder).</summary>
        int AddNewDataSetFolder(string name, string description);
        void EditSelectedPALDataSet(string name, string description);
        bool IsDataSetNameExist(string name, int parentId, bool isNode);
        /// <summary>Makes the data-set tree reload.</summary>
        void Refresh();
    }

    public partial interface IPALReportPresenter
    {
        IPALItem SelectedReport { get; }
        int SelectedReportId { get; set; }
        IPALItem GetReport(int id);
        int AddNewReportFolder(string name, string description);
        void EditSelectedPALReport(string name, string description);
        bool IsReportNameExist(string name, int parentId);
        /// <summary>Copies the selected report beside it under the new name; the copy's id.</summary>
        int DuplicateSelectedPALReport(string userName, string newName);
        /// <summary>Exports the selected run's data for the application; false when the run can't be exported.</summary>
        bool ExportPALDataToProduction(string sessionId, string description, string applicationId);
    }

    public partial interface ILinkedApplicationPresenter
    {
        IEnumerable<ILinkedApp> Get();
    }

    public partial interface IPresenter : IPALDataSetPresenter, IPALReportPresenter
    {
        IPALDataSetPresenter GetPALDataSetPresenter();
        IPALReportPresenter GetPALReportPresenter();
        ILinkedApplicationPresenter GetLinkedApplicationPresenter();
        /// <summary>The monitoring templates that an export of the selected run carries.</summary>
        int CountSiSTemplates(string sessionId);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.ILinkedApplicationPresenter
    {
        private int _selectedDataSetId = 1000;
        private int _selectedReportId = 1000;

        public Api.IPALDataSetPresenter GetPALDataSetPresenter()
        {
            return this;
        }

        public Api.IPALReportPresenter GetPALReportPresenter()
        {
            return this;
        }

        public Api.ILinkedApplicationPresenter GetLinkedApplicationPresenter()
        {
            return this;
        }

        public int SelectedDataSetId
        {
            get { return _selectedDataSetId; }
            set { _selectedDataSetId = value; }
        }

        public IPALItem SelectedDataSet
        {
            get { return Find(DialogsData.Data.PALDataSets, _selectedDataSetId); }
        }

        public int AddNewDataSetFolder(string name, string description)
        {
            return AddFolder(DialogsData.Data.PALDataSets, _selectedDataSetId, name, description);
        }

        public void EditSelectedPALDataSet(string name, string description)
        {
            Edit(DialogsData.Data.PALDataSets, _selectedDataSetId, name, description);
        }

        public bool IsDataSetNameExist(string name, int parentId, bool isNode)
        {
            return NameExists(DialogsData.Data.PALDataSets, name, parentId);
        }

        /// <summary>The stand-in's data-set tree is read anew on each request.</summary>
        public void Refresh()
        {
        }

        public int SelectedReportId
        {
            get { return _selectedReportId; }
            set { _selectedReportId = value; }
        }

        public IPALItem SelectedReport
        {
            get { return Find(DialogsData.Data.PALReports, _selectedReportId); }
        }

        public IPALItem GetReport(int id)
        {
            return Find(DialogsData.Data.PALReports, id);
        }

        public int AddNewReportFolder(string name, string description)
        {
            return AddFolder(DialogsData.Data.PALReports, _selectedReportId, name, description);
        }

        public void EditSelectedPALReport(string name, string description)
        {
            Edit(DialogsData.Data.PALReports, _selectedReportId, name, description);
        }

        public bool IsReportNameExist(string name, int parentId)
        {
            return NameExists(DialogsData.Data.PALReports, name, parentId);
        }

        public int DuplicateSelectedPALReport(string userName, string newName)
        {
            lock (StandInData.Sync)
            {
                var report = DialogsData.Data.PALReports.FirstOrDefault(r => r.Id == _selectedReportId && r.IsNode);
                if (report == null || NameExists(DialogsData.Data.PALReports, newName, report.ParentId))
                    return -1;
                var copy = new PalItemRecord { Id = StandInData.NewId(), ParentId = report.ParentId, Name = newName, Description = report.Description, IsNode = true, CreatedBy = userName };
                DialogsData.Data.PALReports.Add(copy);
                return copy.Id;
            }
        }

        public bool ExportPALDataToProduction(string sessionId, string description, string applicationId)
        {
            int appId;
            lock (StandInData.Sync)
            {
                if (RunData.Find(SelectedRunId) == null || !int.TryParse(applicationId, out appId) || !DialogsData.Data.LinkedApplications.Any(a => a.Id == appId))
                    return false;
                DialogsData.Data.PALExports.RemoveAll(e => e.RunId == SelectedRunId);
                DialogsData.Data.PALExports.Add(new PalExportRecord { RunId = SelectedRunId, Description = description, ApplicationId = appId });
                return true;
            }
        }

        IEnumerable<ILinkedApp> Api.ILinkedApplicationPresenter.Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.LinkedApplications.Select(a => (ILinkedApp)new Web.Model.Impl.LinkedApp { Id = a.Id, Name = a.Name, Description = a.Description }).ToList();
        }

        public int CountSiSTemplates(string sessionId)
        {
            // The count here is one fixed number from the seed, whatever the session or run,
            // whereas the interface describes the templates that an export of the selected run
            // carries.
            lock (StandInData.Sync)
                return DialogsData.Data.SiSTemplates;
        }

        private static IPALItem Find(List<PalItemRecord> items, int id)
        {
            lock (StandInData.Sync)
                return Web.Model.Impl.PALItem.From(items.FirstOrDefault(i => i.Id == id));
        }

        /// <summary>A folder in the selected folder, or beside the selected item.</summary>
        private static int AddFolder(List<PalItemRecord> items, int selectedId, string name, string description)
        {
            lock (StandInData.Sync)
            {
                var selected = items.FirstOrDefault(i => i.Id == selectedId);
                if (selected == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Item {0} was not found.", selectedId));
                var folder = new PalItemRecord { Id = StandInData.NewId(), ParentId = selected.IsNode ? selected.ParentId : selected.Id, Name = name, Description = description };
                items.Add(folder);
                return folder.Id;
            }
        }

        private static void Edit(List<PalItemRecord> items, int selectedId, string name, string description)
        {
            lock (StandInData.Sync)
            {
                var selected = items.FirstOrDefault(i => i.Id == selectedId);
                if (selected == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Item {0} was not found.", selectedId));
                selected.Name = name;
                selected.Description = description;
            }
        }

        private static bool NameExists(List<PalItemRecord> items, string name, int parentId)
        {
            lock (StandInData.Sync)
                return items.Any(i => i.ParentId == parentId && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class LoadTest
    {
        public List<Group> Groups { get; set; }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public enum DateRangeType
    {
        Custom,
        LastDay,
        LastWeek,
        LastMonth,
        LastTwoMonths,
        Today,
        Tomorrow,
        NextWeek,
        NextMonth,
        Next28Days
    }

    public partial class DateRange
    {
        /// <summary>The words of the type's name: "LastTwoMonths" gives "Last two months".</summary>
        public static string GetDateRangeTypeTextFromResource(DateRangeType type)
        {
            var text = System.Text.RegularExpressions.Regex.Replace(type.ToString(), "(?<=[a-z0-9])(?=[A-Z0-9])", " ");
            return text.Substring(0, 1) + text.Substring(1).ToLowerInvariant();
        }
    }
}
