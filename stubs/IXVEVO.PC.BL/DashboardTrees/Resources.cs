// Stand-in for the server presentation layer's test resources tree as the dashboard's tree service edits it: delete, copy and move of resource folders, monitor profiles, monitors over firewall and analysis templates, in memory.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IMonitorProfilesPresenter
    {
        /// <summary>Drops what the presenter read of the resources, so that they are read again.</summary>
        void RefreshFetchers();
        /// <summary>Pastes a copy of the resource (a folder with all it holds) into the folder.</summary>
        void Copy(int id, int parentId, string nodeType);
        /// <summary>Moves the resource into the folder: 0 when done, 6 when the folder has a resource of that name, 1 when it can't go there.</summary>
        int Update(int id, int parentId, string nodeType);
        /// <summary>Deletes the folder with all it holds; false for the root or an unknown folder.</summary>
        bool DeleteResourceFolder(int id);
        /// <summary>Deletes the monitor profile, monitor over firewall or analysis template; throws when there is none.</summary>
        void Delete(int id);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private static ResourceRecord FindResource(int id, bool folder)
        {
            return Resources.FirstOrDefault(r => r.Id == id && r.IsFolder == folder);
        }

        private static bool ResourceNameTaken(int parentId, string name, int exceptId)
        {
            return Resources.Any(r => r.ParentId == parentId && r.Id != exceptId && string.Equals(r.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }

        void Api.IMonitorProfilesPresenter.RefreshFetchers()
        {
        }

        void Api.IMonitorProfilesPresenter.Copy(int id, int parentId, string nodeType)
        {
            lock (StandInData.Sync)
            {
                var item = FindResource(id, nodeType == "resource-folder");
                if (item != null && FindResource(parentId, true) != null && !TreeEdits.IsWithin(Resources, r => r.Id, r => r.ParentId, item, parentId))
                    CopyResource(item, parentId, TreeEdits.FreeName(item.Name, name => ResourceNameTaken(parentId, name, 0)));
            }
        }

        private static void CopyResource(ResourceRecord source, int parentId, string name)
        {
            var copy = new ResourceRecord
            {
                Id = StandInData.NewId(), ParentId = parentId, Name = name, Type = source.Type, Description = source.Description,
                Responsible = source.Responsible, Key = source.Key, MIListenerId = source.MIListenerId
            };
            Resources.Add(copy);
            foreach (var child in Resources.Where(r => r.ParentId == source.Id && r.Id != source.Id).ToList())
                CopyResource(child, copy.Id, child.Name);
        }

        int Api.IMonitorProfilesPresenter.Update(int id, int parentId, string nodeType)
        {
            lock (StandInData.Sync)
            {
                var item = FindResource(id, nodeType == "resource-folder");
                if (item == null || FindResource(parentId, true) == null || TreeEdits.IsWithin(Resources, r => r.Id, r => r.ParentId, item, parentId))
                    return 1;
                if (ResourceNameTaken(parentId, item.Name, item.Id))
                    return 6;
                item.ParentId = parentId;
                return 0;
            }
        }

        bool Api.IMonitorProfilesPresenter.DeleteResourceFolder(int id)
        {
            lock (StandInData.Sync)
            {
                var folder = FindResource(id, true);
                if (folder == null || folder.ParentId == -1)
                    return false;
                foreach (var item in TreeEdits.Subtree(Resources, r => r.Id, r => r.ParentId, folder))
                    Resources.Remove(item);
                return true;
            }
        }

        void Api.IMonitorProfilesPresenter.Delete(int id)
        {
            lock (StandInData.Sync)
            {
                var item = FindResource(id, false);
                if (item == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test resource {0} was not found.", id));
                Resources.Remove(item);
            }
        }
    }
}

namespace IXVEVO.PC.QC.Common
{
    public static partial class QCListNames
    {
        public static partial class ListNames
        {
            public const string RN_STATE_INITIALIZING = "Initializing";
        }
    }
}
