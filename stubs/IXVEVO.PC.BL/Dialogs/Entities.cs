// Stand-in for the server's generic entity access (the BLs that the tree pickers name by type) and the test-plan folders behind it.
using System;
using System.Linq;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL
{
    public static partial class BLRegistry
    {
        /// <summary>An instance of the stand-in's implementation of the type named "Type, Assembly", or null when no such type exists.</summary>
        public static object Resolve(string typeName)
        {
            var type = Type.GetType(typeName);
            return type == null ? null : StandIn.StandInContainer.Resolve(type);
        }
    }
}

namespace IXVEVO.PC.BL.Api
{
    public partial interface INamedEntity
    {
        int ID { get; }
        string Name { get; set; }
    }

    public partial interface IHierarchicalEntity
    {
        /// <summary>The parent folder's id.</summary>
        int Parent { get; set; }
    }

    /// <summary>A BL that creates, reads and updates entities of one kind.</summary>
    public partial interface IEntityBL
    {
        object CreateEntity(object entity);
        object GetEntity(int id);
        void UpdateEntity(object entity);
    }

    /// <summary>Entity access on a BL known only by its type name.</summary>
    public static partial class EntityBLExtensions
    {
        public static object CreateEntity(this object bl, object entity)
        {
            return ((IEntityBL)bl).CreateEntity(entity);
        }

        public static object GetEntity(this object bl, int id)
        {
            return ((IEntityBL)bl).GetEntity(id);
        }

        public static void UpdateEntity(this object bl, object entity)
        {
            ((IEntityBL)bl).UpdateEntity(entity);
        }
    }
}

namespace IXVEVO.PC.BL.TestFolders
{
    public partial interface ITestFolder : INamedEntity, IHierarchicalEntity
    {
    }

    public partial class TestFolder : ITestFolder
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Parent { get; set; }
    }

    public partial interface ITestFolderBL : IEntityBL
    {
    }

    /// <summary>The test plan's folders.</summary>
    public partial class TestFolderBL : ITestFolderBL
    {
        /// <summary>The created folder, or null when the parent has an item of that name.</summary>
        public object CreateEntity(object entity)
        {
            var folder = (ITestFolder)entity;
            var id = new Web.Presentation.Impl.TestPlanPresenter().CreateNewTestFolder(folder.Name, folder.Parent);
            return id < 0 ? null : GetEntity(id);
        }

        public object GetEntity(int id)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && e.IsFolder);
                return entry == null ? null : new TestFolder { ID = entry.Id, Name = entry.Name, Parent = entry.ParentId };
            }
        }

        public void UpdateEntity(object entity)
        {
            var folder = (ITestFolder)entity;
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == folder.ID && e.IsFolder);
                if (entry == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Folder {0} was not found.", folder.ID));
                entry.Name = folder.Name;
                DialogsData.Version++;
            }
        }
    }
}

namespace IXVEVO.PC.BL.Tree.Model
{
    public partial class Folder
    {
        public Folder()
        {
        }

        public Folder(string name, int id)
        {
            Name = name;
            ID = id;
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Common
{
    /// <summary>The presenters' reference to a tree node: its type and id (its generic-tree unique id is "Type:Id").</summary>
    public partial class Node
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }
}
