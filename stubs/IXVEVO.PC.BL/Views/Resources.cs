// Stand-in for what the dashboard's resource, topology and timeslot views ask of the session presenter: their trees and lists, renames, deletes and permissions.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using GenericNode = IXVEVO.PC.Web.UI.GenericTree.Node;

namespace IXVEVO.PC.Web.Presentation.Api
{
    /// <summary>What the user may do with test resources or timeslots.</summary>
    public partial class ResourcePermissions
    {
        private static bool Allowed(string entity, string action)
        {
            return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed(entity, action);
        }

        public bool IsAllowCreateNew { get { return Allowed("Resource", "Create"); } }
        public bool IsAllowDelete { get { return Allowed("Resource", "Delete"); } }
        public bool IsAllowUpdate { get { return Allowed("Resource", "Update"); } }
    }

    public partial class ReservationPermissions
    {
        private static bool Allowed(string action)
        {
            return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Reservation", action);
        }

        public bool IsAllowCreateReservation { get { return Allowed("Create"); } }
        public bool IsAllowEditReservation { get { return Allowed("Update"); } }
        public bool IsAllowFreeReservation { get { return Allowed("Update"); } }
        public bool IsAllowDeleteReservation { get { return Allowed("Delete"); } }
    }

    public partial class AnalysisTemplatesPermissions
    {
        public bool IsAllowCreateNew { get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Resource", "Create"); } }
        public bool IsAllowDelete { get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Resource", "Delete"); } }
    }

    public partial interface IMonitorProfilesPresenter
    {
        bool IsBindNeeded();
        /// <summary>The project's monitor profiles and monitors over firewall.</summary>
        IList<IMonitorProfile> Get();
        /// <summary>Deletes the selected monitor profile.</summary>
        void Delete();
        ResourcePermissions Permissions { get; }
        /// <summary>The test resources (folders, monitor profiles, monitors over firewall, analysis templates) as one flat list of nodes.</summary>
        IXVEVO.PC.Web.UI.GenericTree.Node[] GetTestResourcesTree();
        Common.Node GetSelectedNodeMonitorProfiles();
        bool RenameMonitorProfile(int id, string newName);
        bool RenameMonitorOFW(int id, string newName);
        bool RenameTestResourceFolder(int id, int parentId, string newName);
    }

    public partial interface IAnalysisTemplatesPresenter
    {
        bool IsBindNeeded();
        IList<IAnalysisTemplate> Get();
        /// <summary>Deletes the selected analysis template.</summary>
        void Delete();
        bool RenameAnalysisTemplate(int id, string newName);
    }

    public partial interface ITopologyPresenter
    {
        bool IsBindNeeded();
        bool IsVersioningEnabled();
        IXVEVO.PC.Web.UI.GenericTree.Node[] GetTopologyPlanNodes();
        Common.Node GetSelectedTopologyNode();
        bool RenameTopology(int parentId, int id, string newName);
        bool RenameTopologyFolder(int id, int parentId, string newName);
    }

    public partial interface IReservationsPresenter
    {
        bool IsBindNeeded();
        ReservationPermissions Permissions { get; }
        /// <summary>The project's timeslots, the latest first.</summary>
        IList<IReservation> Get();
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IMonitorProfile
    {
        /// <summary>"Monitor Profile", "Monitor Over Firewall" or "Analysis Template".</summary>
        string TypeName { get; set; }
        string VersionNumber { get; }
        bool IsCheckedOut { get; }
        bool IsCheckedOutByMe { get; }
        string CheckoutBy { get; }
    }

    public partial interface IAnalysisTemplate
    {
        /// <summary>The template's uploaded file, or null.</summary>
        string FileName { get; }
    }

    public partial interface IReservation
    {
        bool IsFutureReservation { get; }
        bool IsBelongsToActiveProject { get; }
        /// <summary>The open status as the timeslots grid shows it (HTML-encoded text).</summary>
        string OpenStatusHtml { get; }
        /// <summary>The duration as the timeslots grid shows it, "h:mm".</summary>
        string DurationInMinutesHtml { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class Reservation
    {
        public bool IsFutureReservation
        {
            get { return StartTime > DateTime.Now; }
        }

        public bool IsBelongsToActiveProject
        {
            get { return ProjectName == null || ProjectName == Security.SSO.AppContext.Current.Project; }
        }

        public string OpenStatusHtml
        {
            get { return System.Web.HttpUtility.HtmlEncode(OpenStatus ?? ""); }
        }

        public string DurationInMinutesHtml
        {
            get { return DurationInMinutes.HasValue ? string.Format("{0}:{1:00}", DurationInMinutes.Value / 60, DurationInMinutes.Value % 60) : "&nbsp;"; }
        }
    }

    public partial class MonitorProfile
    {
        public string TypeName { get; set; }
        public bool IsCheckedOut { get; set; }
        public bool IsCheckedOutByMe { get; set; }
        public string CheckoutBy { get; set; }
        public string VersionNumber { get; set; }
    }

    public partial class AnalysisTemplate
    {
        public string FileName { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private static List<ResourceRecord> ResourceRecords
        {
            get { return DialogsData.Data.Resources; }
        }

        bool Api.IMonitorProfilesPresenter.IsBindNeeded()
        {
            return true;
        }

        IList<IMonitorProfile> Api.IMonitorProfilesPresenter.Get()
        {
            lock (StandInData.Sync)
                return MatchingColumnFilters(ResourceRecords.Where(r => r.Type == "Monitor Profile" || r.Type == "Monitor Over Firewall").Select(ToView));
        }

        void Api.IMonitorProfilesPresenter.Delete()
        {
            ((Api.IMonitorProfilesPresenter)this).Delete(SelectedMonitorProfileId);
        }

        Api.ResourcePermissions Api.IMonitorProfilesPresenter.Permissions
        {
            get { return new Api.ResourcePermissions(); }
        }

        public IXVEVO.PC.Web.UI.GenericTree.Node[] GetTestResourcesTree()
        {
            lock (StandInData.Sync)
                return ResourceRecords.OrderBy(r => !r.IsFolder).ThenBy(r => r.Name).Select(r => new GenericNode
                {
                    Id = r.Id.ToString(), Text = r.Name, Type = r.IsFolder ? "resource-folder" : r.Type, ParentId = r.ParentId.ToString(), ParentType = "resource-folder",
                    IsCheckedOut = r.VcUserName != null, IsLocked = r.VcUserName != null && r.VcUserName != Security.SSO.AppContext.Current.UserName
                }).ToArray();
        }

        public Common.Node GetSelectedNodeMonitorProfiles()
        {
            var parts = (SelectedMonitorProfileNode ?? "").Split(':');
            return parts.Length == 2 ? new Common.Node { Type = parts[0], Id = parts[1] } : null;
        }

        public bool RenameMonitorProfile(int id, string newName)
        {
            return RenameResource(id, newName);
        }

        public bool RenameMonitorOFW(int id, string newName)
        {
            return RenameResource(id, newName);
        }

        public bool RenameTestResourceFolder(int id, int parentId, string newName)
        {
            return RenameResource(id, newName);
        }

        public bool RenameAnalysisTemplate(int id, string newName)
        {
            return RenameResource(id, newName);
        }

        /// <summary>False when the name is empty, has a character a resource name can't hold, or a resource beside it has it.</summary>
        private bool RenameResource(int id, string newName)
        {
            lock (StandInData.Sync)
            {
                var record = ResourceRecords.FirstOrDefault(r => r.Id == id);
                if (record == null || string.IsNullOrWhiteSpace(newName) || newName.IndexOfAny(MONITOR_NAME_INVALID_CHARS) >= 0
                    || ResourceRecords.Any(r => r.ParentId == record.ParentId && r.Id != id && string.Equals(r.Name, newName, StringComparison.OrdinalIgnoreCase)))
                    return false;
                record.Name = newName;
                return true;
            }
        }

        bool Api.IAnalysisTemplatesPresenter.IsBindNeeded()
        {
            return true;
        }

        IList<IAnalysisTemplate> Api.IAnalysisTemplatesPresenter.Get()
        {
            lock (StandInData.Sync)
                return MatchingColumnFilters(ResourceRecords.Where(r => r.Type == "Analysis Template").Select(r => (IAnalysisTemplate)ToView(r)));
        }

        void Api.IAnalysisTemplatesPresenter.Delete()
        {
            lock (StandInData.Sync)
                ResourceRecords.RemoveAll(r => r.Id == SelectedAnalysisTemplateId && r.Type == "Analysis Template");
        }

        private static IMonitorProfile ToView(ResourceRecord record)
        {
            var me = Security.SSO.AppContext.Current.UserName;
            var model = record.Type == "Analysis Template" ? new Web.Model.Impl.AnalysisTemplate() : new Web.Model.Impl.MonitorProfile();
            model.Id = record.Id;
            model.Parent = record.ParentId;
            model.Name = record.Name;
            model.Description = record.Description ?? "";
            model.Responsible = record.Responsible;
            model.TypeName = record.Type;
            model.IsCheckedOut = record.VcUserName != null;
            model.IsCheckedOutByMe = record.VcUserName == me;
            model.CheckoutBy = record.VcUserName;
            model.VersionNumber = record.VcUserName == null ? "" : "1";
            var template = model as Web.Model.Impl.AnalysisTemplate;
            if (template != null)
            {
                var stored = StandInData.Get<AnalysisTemplatesSeed>("analysistemplates").Templates.FirstOrDefault(t => t.Id == record.Id);
                template.FileName = stored == null || stored.FileInfo == null ? null : stored.FileInfo.Name;
            }
            return model;
        }

        bool Api.IReservationsPresenter.IsBindNeeded()
        {
            return true;
        }

        Api.ReservationPermissions Api.IReservationsPresenter.Permissions
        {
            get { return new Api.ReservationPermissions(); }
        }

        IList<IReservation> Api.IReservationsPresenter.Get()
        {
            var project = Security.SSO.AppContext.Current.Project;
            return Reservations.Select(r => Reservations.Project(r) == project).OrderByDescending(r => r.StartTime).ToList();
        }
    }

    public partial class TopologyPresenter
    {
        private static List<TopologyRecord> TopologyRecords
        {
            get { return DialogsData.Data.Topologies; }
        }

        public bool IsBindNeeded()
        {
            return true;
        }

        public bool IsVersioningEnabled()
        {
            return DialogsData.IsVersioningEnabled;
        }

        public IXVEVO.PC.Web.UI.GenericTree.Node[] GetTopologyPlanNodes()
        {
            lock (StandInData.Sync)
                return TopologyRecords.OrderBy(t => !t.IsFolder).ThenBy(t => t.Name).Select(t => new GenericNode
                {
                    Id = t.Id.ToString(), Text = t.Name, Type = t.IsFolder ? "topology-folder" : "topology", ParentId = t.ParentId.ToString(), ParentType = "topology-folder"
                }).ToArray();
        }

        public Common.Node GetSelectedTopologyNode()
        {
            var parts = (SelectedTopologyNode ?? "").Split(':');
            return parts.Length == 2 ? new Common.Node { Type = parts[0], Id = parts[1] } : null;
        }

        public bool RenameTopology(int parentId, int id, string newName)
        {
            return Rename(id, newName);
        }

        public bool RenameTopologyFolder(int id, int parentId, string newName)
        {
            return Rename(id, newName);
        }

        /// <summary>False when the name is empty or a topology or folder beside it has it.</summary>
        private static bool Rename(int id, string newName)
        {
            lock (StandInData.Sync)
            {
                var record = TopologyRecords.FirstOrDefault(t => t.Id == id);
                if (record == null || string.IsNullOrWhiteSpace(newName)
                    || TopologyRecords.Any(t => t.ParentId == record.ParentId && t.Id != id && string.Equals(t.Name, newName, StringComparison.OrdinalIgnoreCase)))
                    return false;
                record.Name = newName;
                return true;
            }
        }
    }
}
