// Stand-in for the server's production-analysis reports at the business layer: the report records (items, tabs, properties; Seed/pal.json) behind the report tree of Seed/dialogs.json, the report list, the session presenter's report members and the linked applications.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Model;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A data set (Production) or a run (Testing) in a report.</summary>
    [Serializable]
    public partial class PalReportItemRecord
    {
        public int Id { get; set; }
        public DataType Type { get; set; }
        /// <summary>The data set's or the run's id.</summary>
        public int ContextId { get; set; }
        /// <summary>"Published", "Error" or "Pending".</summary>
        public string State { get; set; }
        public string Error { get; set; }
    }

    public partial class PalReportRecord
    {
        public PalReportRecord()
        {
            Items = new List<PalReportItemRecord>();
            Tabs = new List<Tab>();
            Properties = new ReportProperties();
        }

        public int Id { get; set; }
        public int ApplicationId { get; set; }
        public string Responsible { get; set; }
        public DateTime Created { get; set; }
        public DateTime? LastModified { get; set; }
        public string LastModifiedBy { get; set; }
        public List<PalReportItemRecord> Items { get; set; }
        public List<Tab> Tabs { get; set; }
        public ReportProperties Properties { get; set; }
    }

    public partial class PalSeed
    {
        public List<PalReportRecord> Reports = new List<PalReportRecord>();
    }

    public static partial class PalData
    {
        public static PalItemRecord ReportItem(int id)
        {
            return DialogsData.Data.PALReports.FirstOrDefault(r => r.Id == id && r.IsNode);
        }

        /// <summary>The report's record; a report of the tree without one (e.g. a copy) gets an empty one.</summary>
        public static PalReportRecord Report(int id)
        {
            var record = Data.Reports.FirstOrDefault(r => r.Id == id);
            var item = ReportItem(id);
            if (record == null && item != null)
            {
                record = new PalReportRecord { Id = id, Responsible = item.CreatedBy, Created = DialogsData.Started };
                Data.Reports.Add(record);
            }
            return item == null ? null : record;
        }

        public static bool IsActionAllowed(string action)
        {
            return BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("PALReport", action);
        }
    }
}

namespace IXVEVO.PC.BL.PAL
{
    public partial interface IPALReport
    {
        int Id { get; }
        string Name { get; }
        string Description { get; }
        DateTime CreationDate { get; }
        string Responsible { get; }
    }

    public partial interface IPALReportBL
    {
        /// <summary>The project's reports (not their folders).</summary>
        IEnumerable<IPALReport> Get();
    }

    public partial class PALReportBL : IPALReportBL
    {
        public IEnumerable<IPALReport> Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.PALReports.Where(r => r.IsNode).Select(r => (IPALReport)Web.Model.Impl.PALItem.From(r)).ToList();
        }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IPALReport : BL.PAL.IPALReport
    {
        int ParentID { get; }
        DateTime? LastModified { get; }
        /// <summary>The name of the report's application.</summary>
        string ALMApplication { get; }
        int NumberOfPublishedProduction { get; }
        int NumberOfPublishedRuns { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    /// <summary>The report side of a tree item, read from the report's record.</summary>
    public partial class PALItem
    {
        private PalReportRecord Record
        {
            get
            {
                lock (StandInData.Sync)
                    return PalData.Report(Id);
            }
        }

        public DateTime CreationDate
        {
            get { return Record == null ? DateTime.MinValue : Record.Created; }
        }

        public string Responsible
        {
            get { return Record == null ? null : Record.Responsible; }
        }

        public DateTime? LastModified
        {
            get { return Record == null ? null : Record.LastModified ?? Record.Created; }
        }

        public string ALMApplication
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var record = Record;
                    var application = record == null ? null : DialogsData.Data.LinkedApplications.FirstOrDefault(a => a.Id == record.ApplicationId);
                    return application == null ? "" : application.Name;
                }
            }
        }

        public int NumberOfPublishedProduction
        {
            get { return Published(DataType.Production); }
        }

        public int NumberOfPublishedRuns
        {
            get { return Published(DataType.Testing); }
        }

        private int Published(DataType type)
        {
            lock (StandInData.Sync)
            {
                var record = Record;
                return record == null ? 0 : record.Items.Count(i => i.Type == type && i.State == "Published");
            }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    /// <summary>The dashboard's session presenter as the pages that cast to it name it.</summary>
    public partial interface iPCPresenter : IPresenter
    {
    }

    public partial class PALReportPermissions
    {
        public bool IsAllowEdit
        {
            get { return PalData.IsActionAllowed("Update"); }
        }

        public bool IsAllowCreateNew
        {
            get { return PalData.IsActionAllowed("Create"); }
        }

        public bool IsAllowDelete
        {
            get { return PalData.IsActionAllowed("Delete"); }
        }
    }

    public partial interface IPALReportPresenter
    {
        PALReportPermissions Permissions { get; }
    }

    public partial interface IPresenter
    {
        /// <summary>The reports that hold the data set.</summary>
        IList<int> GetPALReportIdByDataSetId(int dataSetId);
    }

    public partial interface ILinkedApplicationPresenter
    {
        void Create(string name, string description);
        void Update(int id, string name, string description);
        /// <summary>False when a report or a data set is assigned to the application.</summary>
        bool Delete(int id);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.iPCPresenter
    {
        public Api.PALReportPermissions Permissions
        {
            get { return new Api.PALReportPermissions(); }
        }

        public IList<int> GetPALReportIdByDataSetId(int dataSetId)
        {
            lock (StandInData.Sync)
                return PalData.Data.Reports.Where(r => PalData.ReportItem(r.Id) != null && r.Items.Any(i => i.Type == DataType.Production && i.ContextId == dataSetId))
                    .Select(r => r.Id).ToList();
        }

        void Api.ILinkedApplicationPresenter.Create(string name, string description)
        {
            lock (StandInData.Sync)
                DialogsData.Data.LinkedApplications.Add(new LinkedAppRecord { Id = StandInData.NewId(), Name = name, Description = description });
        }

        void Api.ILinkedApplicationPresenter.Update(int id, string name, string description)
        {
            lock (StandInData.Sync)
            {
                var application = DialogsData.Data.LinkedApplications.FirstOrDefault(a => a.Id == id);
                if (application == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Application {0} was not found.", id));
                application.Name = name;
                application.Description = description;
            }
        }

        bool Api.ILinkedApplicationPresenter.Delete(int id)
        {
            lock (StandInData.Sync)
            {
                if (PalData.Data.Reports.Any(r => r.ApplicationId == id) || PalData.Data.DataSets.Any(d => d.ApplicationId == id))
                    return false;
                return DialogsData.Data.LinkedApplications.RemoveAll(a => a.Id == id) > 0;
            }
        }
    }
}
