// Stand-in for the server's container orchestration (dynamic controllers provisioned as containers): it reaches no orchestrator; a project has no orchestration, so no container is ever provisioned.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Orchestration;
using PC.DynamicHostProvision;

namespace IXVEVO.PC.BL.Api
{
    /// <summary>An entity of the server, known by its id.</summary>
    public partial interface IEntity
    {
        int ID { get; }
    }
}

namespace IXVEVO.PC.BL.Orchestration
{
    /// <summary>An orchestrator that a project can run containers on.</summary>
    public partial interface IBaseOrchestration
    {
        string OrctTypeName { get; }
    }

    public partial interface IOrchestrationBL
    {
        /// <summary>The project's orchestrator.</summary>
        IBaseOrchestration GetOrchestration(int projectId);
    }

    public partial class OrchestrationBL : IOrchestrationBL
    {
        public IBaseOrchestration GetOrchestration(int projectId)
        {
            return null;
        }
    }

    public partial class DockerImage
    {
        public string OrcImgName { get; set; }
    }

    public partial interface IDockerImageBL
    {
        IDockerImage GetDockerControllerImage(int? imageId);
    }

    public partial class DockerImageBL : IDockerImageBL
    {
        public IDockerImage GetDockerControllerImage(int? imageId)
        {
            throw new InvalidOperationException(string.Format("There is no controller image {0}.", imageId));
        }
    }
}

namespace PC.DynamicHostProvision
{
    public partial class DockerDetails
    {
        public string name { get; set; }
    }

    public static partial class DynamicHostProvisionConsts
    {
        public enum Purpose
        {
            Controller,
            LoadGenerator
        }
    }

    /// <summary>Containers that an orchestrator provisions as hosts.</summary>
    public partial interface IDynamicHostProvision
    {
        void CreateMachines(int count, string imageName, string os, DynamicHostProvisionConsts.Purpose purpose, string memoryLimit, string cpuLimit, bool isPrivileged, string context);
        void GetMachinesState(ref int state);
        void GetMachinesDetails(DynamicHostProvisionConsts.Purpose purpose, ref List<DockerDetails> machines);
        void RemoveMachines();
    }
}

namespace PC.ElasticProvisionHelper
{
    public partial interface IElasticProvisionHelper
    {
        IDynamicHostProvision InitElasticProvider(int tenantId, IBaseOrchestration orchestration, string name);
    }
}

namespace IXVEVO.PC.Activation.Activities
{
    public partial class ErrorEventArgs : EventArgs
    {
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class LoadTest
    {
        /// <summary>Memory (GiB) and CPUs of the container a dynamic controller runs in, and its image.</summary>
        public int? DynamicContMemoryLimit { get; set; }
        public int? DynamicContCpuLimit { get; set; }
        public int? DockerContImageId { get; set; }
    }
}

namespace IXVEVO.PC.Globalization
{
    public enum StringKey
    {
        MSG_UNAUTHORIZED_ACTION,
        MSG_DRARORO_PC_LG_PROVISION_TIMELIMIT_EXPIRE_EX
    }

    public static partial class ResourceManager
    {
        public static readonly IDictionary<StringKey, string> Messages = new Dictionary<StringKey, string>
        {
            { StringKey.MSG_DRARORO_PC_LG_PROVISION_TIMELIMIT_EXPIRE_EX, "The time limit for provisioning the hosts of {0} expired." }
        };
    }
}

namespace IXVEVO.PC.Common.Exceptions
{
    /// <summary>An error that the server reports to its callers.</summary>
    [Serializable]
    public partial class PCRemoteException : Exception
    {
        public PCRemoteException(string message) : base(message) { }
    }
}

namespace IXVEVO.PC.BL.Projects
{
    public partial class Project : Api.IEntity
    {
        public int ID { get; set; }
    }

    public partial interface IProjectBL
    {
        IProject Get(string domain, string project);
    }

    public partial class ProjectBL
    {
        public IProject Get(string domain, string project)
        {
            lock (StandIn.StandInData.Sync)
            {
                var record = StandIn.ServerData.Data.Projects.FirstOrDefault(p => p.Domain == domain && p.Name == project);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Project {0}.{1} was not found.", domain, project));
                return new Project { ID = record.Id, VugenWorkingMode = record.VugenWorkingMode };
            }
        }
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public partial interface IHostBL
    {
        void Delete(List<int> ids);
    }

    public partial class HostBL
    {
        public void Delete(List<int> ids)
        {
            foreach (var id in ids)
                Delete(id);
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IHostsPresenter
    {
        /// <summary>Adds a host to the lab for the given project.</summary>
        PC.Web.Model.Api.IHost Add(string name, string installation, string platform, BL.Hosts.HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled, BL.Projects.IProject project);
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class StandInContainer
    {
        /// <summary>A named service: the stand-in has one implementation of each type, whatever the name.</summary>
        public T Resolve<T>(string name)
        {
            return Resolve<T>();
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        public PC.Web.Model.Api.IHost Add(string name, string installation, string platform, BL.Hosts.HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled, BL.Projects.IProject project)
        {
            // The project argument is dropped in this stub, so the host is added as by the
            // overload without a project, whereas the interface describes adding it for the given
            // project.
            return Add(name, installation, platform, state, purposes, locationId, miListenerId, attributes, priority, sslEnabled);
        }
    }
}
