// Stand-in for the server's collaboration items of a project (kept in memory, seeded from Seed/collaboration.json) and its RSS reader, which reads the feed file <dat>/rss/feeds.xml of this machine (installed from Seed/collaborationfeeds.xml) instead of a feed on the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.BL.Collaborations
{
    /// <summary>A collaboration item of the project: a named text with a description.</summary>
    public partial interface ICollaboration
    {
        string Name { get; set; }
        string Description { get; set; }
        string Type { get; set; }
    }

    public partial interface ICollaborationBL
    {
        void Create(ICollaboration collaboration);
        /// <summary>The items of the session's project, in the order they were created.</summary>
        ICollection<ICollaboration> GetAll();
    }

    public partial class Collaboration : ICollaboration
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }

    public partial class CollaborationBL : ICollaborationBL
    {
        /// <summary>Seed/collaboration.json: the items of each project by "domain/project".</summary>
        public class Seed
        {
            public Dictionary<string, List<Collaboration>> Projects = new Dictionary<string, List<Collaboration>>();
        }

        private static List<Collaboration> Items
        {
            get
            {
                var context = Security.SSO.AppContext.Current;
                var key = context.Domain + "/" + context.Project;
                var projects = StandInData.Get<Seed>("collaboration").Projects;
                List<Collaboration> items;
                if (!projects.TryGetValue(key, out items))
                    projects[key] = items = new List<Collaboration>();
                return items;
            }
        }

        public void Create(ICollaboration collaboration)
        {
            if (string.IsNullOrEmpty(collaboration.Name))
                throw new ArgumentException("A collaboration item needs a name.");
            lock (StandInData.Sync)
                Items.Add(new Collaboration { Id = StandInData.NewId(), Name = collaboration.Name, Description = collaboration.Description, Type = collaboration.Type });
        }

        public ICollection<ICollaboration> GetAll()
        {
            lock (StandInData.Sync)
                return Items.Cast<ICollaboration>().ToList();
        }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>An item of an RSS feed.</summary>
    [Serializable]
    public partial class RSSFeed
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public DateTime? PublishDate { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IRSSPresenter
    {
        /// <summary>The feeds of the tag were read already.</summary>
        bool IsContainsFeeds(string tag);
        /// <summary>A read started by BeginReadRSS has not been collected by EndReadRss yet.</summary>
        bool IsBegunReadRSS { get; }
        void BeginReadRSS(string tag);
        /// <summary>Waits for the read that BeginReadRSS started, keeps its feeds and gives them.</summary>
        IList<IXVEVO.PC.Web.Model.Api.RSSFeed> EndReadRss();
        IList<IXVEVO.PC.Web.Model.Api.RSSFeed> GetRSSFeeds(string tag);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class RSSPresenter
    {
        private readonly Dictionary<string, IList<IXVEVO.PC.Web.Model.Api.RSSFeed>> _feeds = new Dictionary<string, IList<IXVEVO.PC.Web.Model.Api.RSSFeed>>();
        private Task<IList<IXVEVO.PC.Web.Model.Api.RSSFeed>> _reading;
        private string _readingTag;

        public bool IsContainsFeeds(string tag)
        {
            lock (_feeds)
                return _feeds.ContainsKey(tag);
        }

        public bool IsBegunReadRSS
        {
            get { return _reading != null; }
        }

        public void BeginReadRSS(string tag)
        {
            var file = FeedFile;
            _readingTag = tag;
            _reading = Task.Run(() => Read(file, tag));
        }

        public IList<IXVEVO.PC.Web.Model.Api.RSSFeed> EndReadRss()
        {
            var reading = _reading;
            if (reading == null)
                return new List<IXVEVO.PC.Web.Model.Api.RSSFeed>();
            var feeds = reading.Result;
            lock (_feeds)
                _feeds[_readingTag] = feeds;
            _reading = null;
            return feeds;
        }

        public IList<IXVEVO.PC.Web.Model.Api.RSSFeed> GetRSSFeeds(string tag)
        {
            lock (_feeds)
            {
                IList<IXVEVO.PC.Web.Model.Api.RSSFeed> feeds;
                return _feeds.TryGetValue(tag, out feeds) ? feeds : new List<IXVEVO.PC.Web.Model.Api.RSSFeed>();
            }
        }

        /// <summary>&lt;dat&gt;/rss/feeds.xml, an RSS 2.0 file; an installation without one gets the seed's.</summary>
        private static string FeedFile
        {
            get
            {
                var path = Path.Combine(LocalInstallation.GetDatDirectoryPath(), "rss", "feeds.xml");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (var seed = typeof(RSSPresenter).Assembly.GetManifestResourceStream("IXVEVO.PC.BL.Seed.collaborationfeeds.xml"))
                    using (var file = File.Create(path))
                        seed.CopyTo(file);
                }
                return path;
            }
        }

        /// <summary>The items of the feed file whose categories hold the tag ("+" or "%2B" between its words), newest first.</summary>
        private static IList<IXVEVO.PC.Web.Model.Api.RSSFeed> Read(string file, string tag)
        {
            var wanted = tag.Replace("%2B", " ").Replace("+", " ").Trim();
            return XDocument.Load(file).Descendants("item")
                .Where(i => i.Elements("category").Any(c => string.Equals(c.Value.Trim(), wanted, StringComparison.OrdinalIgnoreCase)))
                .Select(i => new IXVEVO.PC.Web.Model.Api.RSSFeed
                {
                    Title = (string)i.Element("title"),
                    Link = (string)i.Element("link"),
                    Description = (string)i.Element("description"),
                    PublishDate = ParseDate((string)i.Element("pubDate"))
                })
                .OrderByDescending(f => f.PublishDate)
                .ToList();
        }

        private static DateTime? ParseDate(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : (DateTime?)null;
        }
    }
}
