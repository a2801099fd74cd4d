// Stand-in for the server's collaboration side: the project wall's discussions (notifications), collaboration items and RSS feeds, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A post of the project wall (a discussion) or a comment on one (ParentID: the discussion).</summary>
    public partial interface IGroupTrace
    {
        int Id { get; }
        /// <summary>The post's text.</summary>
        string Name { get; }
        /// <summary>The discussion's topic: the start of its post.</summary>
        string Topic { get; }
        int? ParentID { get; }
        string Owner { get; }
        DateTime? LastModified { get; }
    }

    [Serializable]
    public partial class GroupTrace : IGroupTrace
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Topic { get; set; }
        public int? ParentID { get; set; }
        public string Owner { get; set; }
        public DateTime? LastModified { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    /// <summary>The project wall: discussions, their comments and likes.</summary>
    public partial interface INotificationPresenter
    {
        void AddNotification(string text, string userName);
        void AddNotificationComment(string text, string userName, int parentId);
        void AddNotificationLike(string userName, int notificationId);
        /// <summary>Deletes the post with its comments.</summary>
        void DeleteNotification(int notificationId);
        /// <summary>The latest discussions, the newest first.</summary>
        IList<IGroupTrace> GetLastDiscussions(int count);
        /// <summary>The posts of the last seven days by id.</summary>
        IDictionary<int, IGroupTrace> GetLastWeekDiscussions();
        /// <summary>The discussion and its comments.</summary>
        IList<IGroupTrace> GetLastWeekDiscussions(int discussionId);
        IList<IGroupTrace> GetDiscussionTopics();
        /// <summary>The users who like each post, by post id.</summary>
        IDictionary<int, List<string>> GetDiscussionLikes();
        void Refresh();
    }

    public partial interface IRSSPresenter
    {
    }

    public partial interface IPresenter
    {
        INotificationPresenter GetNotificationPresenter();
        IRSSPresenter GetRSSPresenter();
    }
}

namespace IXVEVO.PC.BL.Collaborations
{
    public partial interface ICollaboration
    {
    }

    public partial interface ICollaborationBL
    {
    }
}

namespace IXVEVO.PC.Web.Model
{
    public enum DemandState
    {
        None
    }

    public partial class FilterPanelDefaults
    {
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        public Api.INotificationPresenter GetNotificationPresenter()
        {
            return new NotificationPresenter();
        }

        public Api.IRSSPresenter GetRSSPresenter()
        {
            return _rssPresenter;
        }

        private readonly RSSPresenter _rssPresenter = new RSSPresenter();
    }

    /// <summary>The project wall's posts of each project, kept for the life of the site.</summary>
    public partial class NotificationPresenter : Api.INotificationPresenter
    {
        private static readonly Dictionary<string, List<IXVEVO.PC.Web.Model.Api.GroupTrace>> _posts = new Dictionary<string, List<IXVEVO.PC.Web.Model.Api.GroupTrace>>();
        private static readonly Dictionary<int, List<string>> _likes = new Dictionary<int, List<string>>();

        private static List<IXVEVO.PC.Web.Model.Api.GroupTrace> Posts
        {
            get
            {
                var context = Security.SSO.AppContext.Current;
                var key = context.Domain + "/" + context.Project;
                List<IXVEVO.PC.Web.Model.Api.GroupTrace> posts;
                if (!_posts.TryGetValue(key, out posts))
                    _posts[key] = posts = new List<IXVEVO.PC.Web.Model.Api.GroupTrace>();
                return posts;
            }
        }

        public void AddNotification(string text, string userName)
        {
            lock (StandInData.Sync)
                Posts.Add(new IXVEVO.PC.Web.Model.Api.GroupTrace { Id = StandInData.NewId(), Name = text, Topic = text.Length > 50 ? text.Substring(0, 50) : text, Owner = userName, LastModified = DateTime.Now });
        }

        public void AddNotificationComment(string text, string userName, int parentId)
        {
            lock (StandInData.Sync)
            {
                var parent = Posts.FirstOrDefault(p => p.Id == parentId);
                if (parent == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Discussion {0} was not found.", parentId));
                Posts.Add(new IXVEVO.PC.Web.Model.Api.GroupTrace { Id = StandInData.NewId(), Name = text, Topic = parent.Topic, ParentID = parentId, Owner = userName, LastModified = DateTime.Now });
                parent.LastModified = DateTime.Now;
            }
        }

        public void AddNotificationLike(string userName, int notificationId)
        {
            lock (StandInData.Sync)
            {
                List<string> likes;
                if (!_likes.TryGetValue(notificationId, out likes))
                    _likes[notificationId] = likes = new List<string>();
                if (!likes.Contains(userName))
                    likes.Add(userName);
            }
        }

        public void DeleteNotification(int notificationId)
        {
            lock (StandInData.Sync)
                Posts.RemoveAll(p => p.Id == notificationId || p.ParentID == notificationId);
        }

        public IList<IXVEVO.PC.Web.Model.Api.IGroupTrace> GetLastDiscussions(int count)
        {
            lock (StandInData.Sync)
                return Posts.Where(p => p.ParentID == null).OrderByDescending(p => p.LastModified).Take(count).Cast<IXVEVO.PC.Web.Model.Api.IGroupTrace>().ToList();
        }

        public IDictionary<int, IXVEVO.PC.Web.Model.Api.IGroupTrace> GetLastWeekDiscussions()
        {
            var since = DateTime.Now.AddDays(-7);
            lock (StandInData.Sync)
                return Posts.Where(p => p.LastModified >= since).ToDictionary(p => p.Id, p => (IXVEVO.PC.Web.Model.Api.IGroupTrace)p);
        }

        public IList<IXVEVO.PC.Web.Model.Api.IGroupTrace> GetLastWeekDiscussions(int discussionId)
        {
            lock (StandInData.Sync)
                return Posts.Where(p => p.Id == discussionId || p.ParentID == discussionId).Cast<IXVEVO.PC.Web.Model.Api.IGroupTrace>().ToList();
        }

        public IList<IXVEVO.PC.Web.Model.Api.IGroupTrace> GetDiscussionTopics()
        {
            lock (StandInData.Sync)
                return Posts.Where(p => p.ParentID == null).OrderByDescending(p => p.LastModified).Cast<IXVEVO.PC.Web.Model.Api.IGroupTrace>().ToList();
        }

        public IDictionary<int, List<string>> GetDiscussionLikes()
        {
            lock (StandInData.Sync)
                return _likes.ToDictionary(l => l.Key, l => l.Value.ToList());
        }

        /// <summary>The posts are read anew on each call.</summary>
        public void Refresh()
        {
        }
    }

    public partial class RSSPresenter : Api.IRSSPresenter
    {
    }
}
