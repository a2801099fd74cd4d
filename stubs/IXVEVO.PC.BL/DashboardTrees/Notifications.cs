// Stand-in for the server presentation layer's project notifications (the project wall's posts, as the notification strip shows them), the hosts permissions and the grid settings that the dashboard's start-up data reads.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A notification posted for the project.</summary>
    public partial interface ITrace
    {
        int Id { get; }
        string Project { get; }
        string UserName { get; }
        string Text { get; }
        DateTime Date { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class Trace : ITrace
    {
        public int Id { get; set; }
        public string Project { get; set; }
        public string UserName { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>What the dashboard's notification strip shows: the next notification, and all that the user sees.</summary>
    public partial class NotificationData
    {
        public string LatestNotification { get; set; }
        public List<ITrace> Notifications { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Permissions
{
    /// <summary>What the user may do with the lab's hosts.</summary>
    public partial class HostPermissions
    {
        private static bool Allowed(string action)
        {
            return BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>().IsActionAllowed("Host", action);
        }

        public bool IsAllowCreateHost { get { return Allowed("Create"); } }
        public bool IsAllowDeleteHost { get { return Allowed("Delete"); } }
        public bool IsAllowDeleteCloudHost { get { return Allowed("Delete"); } }
        public bool IsAllowCheckHost { get { return Allowed("Update"); } }
        public bool IsAllowRebootHost { get { return Allowed("Update"); } }
        public bool IsAllowChangeHostStatus { get { return Allowed("Update"); } }
        public bool IsAllowProvisionCloudHost { get { return Allowed("Create"); } }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface INotificationPresenter
    {
        /// <summary>
        /// The project's notifications that the user has not set aside (the ids in notificationIds), and the
        /// text of the one at the index among them ("" when the index is past the last).
        /// </summary>
        Web.Model.Impl.NotificationData GetMyNextNotification(IList<int> notificationIds, int index, string userName);
    }

    public partial interface IHostsPresenter
    {
        Permissions.HostPermissions Permissions { get; }
    }

    public partial interface IDashboardPresenter
    {
        /// <summary>As GetFilters, for the named variant of the grid's filters.</summary>
        Dictionary<string, string> GetFilters(string context, ItemType itemType, string entity);
        /// <summary>The grid's columns that the user chose (empty when none).</summary>
        string[] GetSelectedColumns(string context, ItemType itemType);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        Permissions.HostPermissions Api.IHostsPresenter.Permissions
        {
            get { return new Permissions.HostPermissions(); }
        }

        public Dictionary<string, string> GetFilters(string context, ItemType itemType, string entity)
        {
            Dictionary<string, string> filters;
            if (_sessionFilters.TryGetValue(PersonalizationService.Path("Filters", context, itemType) + entity, out filters))
                return filters;
            return PersonalizationService.ExtractFilters(Security.SSO.AppContext.Current.UserName, context, itemType, entity) ?? new Dictionary<string, string>();
        }

        public string[] GetSelectedColumns(string context, ItemType itemType)
        {
            var stored = new Data.Fetchers.PersonalizationFetcher().Get(Security.SSO.AppContext.Current.UserName, PersonalizationService.Path("Columns", context, itemType), -1);
            return stored == null ? new string[0] : Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(stored.Data) ?? new string[0];
        }
    }

    public partial class NotificationPresenter : Api.INotificationPresenter
    {
        public Web.Model.Impl.NotificationData GetMyNextNotification(IList<int> notificationIds, int index, string userName)
        {
            List<ITrace> mine;
            lock (StandInData.Sync)
                mine = Posts.Where(p => p.ParentID == null && !notificationIds.Contains(p.Id)).OrderBy(p => p.Id)
                    .Select(p => (ITrace)new Trace { Id = p.Id, Project = Security.SSO.AppContext.Current.Project, UserName = p.Owner, Text = p.Name, Date = p.LastModified ?? DateTime.Now }).ToList();
            return new Web.Model.Impl.NotificationData
            {
                LatestNotification = index >= 0 && index < mine.Count ? mine[index].UserName + ": " + mine[index].Text : "",
                Notifications = mine
            };
        }
    }
}
