// Stand-in for the server presentation layer's perspectives (templates) and the web-part layouts it keeps per user.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.Presentation.Layout
{
    /// <summary>A perspective of the dashboard: the server's (ids up to 100) or the user's own.</summary>
    public partial class iPCTemplate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsUserTemplate { get; set; }
        public bool IsTestLabTemplate { get; set; }
        public bool IsTimeslotTemplate { get; set; }
        public int SelectedTestSet { get; set; }
        public string SelectedTestSetName { get; set; }
    }

    /// <summary>The perspectives by id.</summary>
    public partial class PCWebItemHelper
    {
        public PCWebItemHelper()
        {
            TemplateWebParts = new Dictionary<int, iPCTemplate>();
            lock (StandInData.Sync)
                foreach (var template in DialogsData.Data.Templates)
                    TemplateWebParts[template.ID] = new iPCTemplate { ID = template.ID, Name = template.Name, IsTestLabTemplate = template.IsTestLabTemplate, IsTimeslotTemplate = template.IsTimeslotTemplate };
        }

        public Dictionary<int, iPCTemplate> TemplateWebParts { get; private set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Layout
{
    /// <summary>A web part of a layout.</summary>
    public partial class ZoneItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string TitleIconImageUrl { get; set; }
        public bool AlwaysHidden { get; set; }
        public int Zone { get; set; }
        public int Position { get; set; }
    }

    /// <summary>The web parts of a page by zone, in order.</summary>
    [Serializable]
    public partial class ZonesLayout
    {
        public ZonesLayout()
        {
            Zones = new List<string>();
            Items = new List<ZoneItem>();
        }

        public List<string> Zones { get; set; }
        public List<ZoneItem> Items { get; set; }

        public int NumbersOfZones
        {
            get { return Zones.Count; }
        }

        public string GetZoneId(int zone)
        {
            return Zones[zone];
        }

        public IEnumerable<ZoneItem> GetItemsForZone(int zone)
        {
            return Items.Where(i => i.Zone == zone).OrderBy(i => i.Position).ToList();
        }

        /// <summary>Puts the web part in the zone at the position.</summary>
        public void Move(string itemId, string zoneId, int position)
        {
            var item = Items.FirstOrDefault(i => i.Id == itemId);
            var zone = Zones.IndexOf(zoneId);
            if (item != null && zone >= 0)
            {
                item.Zone = zone;
                item.Position = position;
            }
        }

        /// <summary>Numbers each zone's web parts 0, 1, 2... in their order.</summary>
        public void OrderItemsByPosition()
        {
            foreach (var zone in Items.GroupBy(i => i.Zone))
            {
                var position = 0;
                foreach (var item in zone.OrderBy(i => i.Position).ToList())
                    item.Position = position++;
            }
        }
    }

    /// <summary>The web-part layouts that users keep per page (the server's personalization store).</summary>
    public partial class PersonalizationService
    {
        /// <summary>The user's layout of the page, or the default layout when the user has none.</summary>
        public ZonesLayout ExtractLayout(string userName, string path)
        {
            var stored = new Data.Fetchers.PersonalizationFetcher().Get(userName, "Layout:" + path, -1);
            if (stored != null)
                return JsonConvert.DeserializeObject<ZonesLayout>(stored.Data);
            lock (StandInData.Sync)
            {
                var layout = new ZonesLayout { Zones = DialogsData.Data.LayoutZones.ToList() };
                var position = 0;
                foreach (var item in DialogsData.Data.DefaultLayout)
                    layout.Items.Add(new ZoneItem { Id = item.Id, Name = item.Name, Zone = item.Zone, Position = position++ });
                return layout;
            }
        }

        public void PreserveLayout(ZonesLayout layout, string userName, string path)
        {
            new Data.Fetchers.PersonalizationFetcher().Persist(new BL.Personalizations.Personalization { UserName = userName, Path = "Layout:" + path, EntityID = -1, Data = JsonConvert.SerializeObject(layout) });
        }
    }
}
