// Stand-in for the server's personalization store: per-user records kept in memory.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL.Personalizations
{
    public enum Mutual
    {
        Site = -1
    }

    /// <summary>One stored setting: a user's data under a path for an entity.</summary>
    public partial interface IPersonalization
    {
        string Path { get; set; }
        int EntityID { get; set; }
        string UserName { get; set; }
        string Data { get; set; }
    }

    public partial class Personalization : IPersonalization
    {
        public string Path { get; set; }
        public int EntityID { get; set; }
        public string UserName { get; set; }
        public string Data { get; set; }
    }
}

namespace IXVEVO.PC.Web.Data.Fetchers
{
    public partial class PersonalizationFetcher
    {
        private static readonly List<IPersonalization> _records = new List<IPersonalization>();

        /// <summary>Adds the record, or replaces the one with the same user, path and entity.</summary>
        public void Persist(IPersonalization record)
        {
            lock (StandInData.Sync)
            {
                _records.RemoveAll(r => Same(r, record.UserName, record.Path, record.EntityID));
                _records.Add(new Personalization { Path = record.Path, EntityID = record.EntityID, UserName = record.UserName, Data = record.Data });
            }
        }

        public IPersonalization Get(string userName, string path, int entityId)
        {
            lock (StandInData.Sync)
                return _records.FirstOrDefault(r => Same(r, userName, path, entityId));
        }

        private static bool Same(IPersonalization record, string userName, string path, int entityId)
        {
            return record.UserName == userName && record.Path == path && record.EntityID == entityId;
        }
    }
}
