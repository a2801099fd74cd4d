// Stand-in for the server's services-simulation (service virtualization) support: a test's simulated services and their virtualization servers; projects come from uploaded zips, servers from Seed/sev.json (no server is reached).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Ionic.Zip;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.SEV.BL.EmulationServer;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A virtualization server the stand-in knows: its address, credentials and deployed services.</summary>
    public partial class SevServerRecord
    {
        public string Uri;
        public string User;
        public string Password;
        public List<string> Services = new List<string>();
    }

    public partial class SevSeed
    {
        public List<SevServerRecord> Servers = new List<SevServerRecord>();
    }

    /// <summary>A project file (*.vproj, JSON) inside an uploaded zip.</summary>
    public partial class SevProjectFile
    {
        public string Name;
        public List<SimulatedService> Services = new List<SimulatedService>();
    }

    public static partial class SevData
    {
        public static SevSeed Data
        {
            get { return StandInData.Get<SevSeed>("sev"); }
        }

        public static string Normalize(string uri)
        {
            return (uri ?? string.Empty).Trim().TrimEnd('/').ToLowerInvariant();
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class LoadTest
    {
        private EmulationConfiguration _servicesSimulation = new EmulationConfiguration();

        /// <summary>The test's simulated services and the credentials of their servers.</summary>
        public EmulationConfiguration ServicesSimulation
        {
            get { return _servicesSimulation; }
            set { _servicesSimulation = value; }
        }
    }

    public partial class SimulatedService
    {
        public string Name { get; set; }
        public string Project { get; set; }
        /// <summary>The address of the virtualization server that runs the service.</summary>
        public string Server { get; set; }
        /// <summary>"Simulate", "Learn" or "StandBy".</summary>
        public string Mode { get; set; }
    }

    public partial class EmulationConfiguration
    {
        public List<SimulatedService> Services = new List<SimulatedService>();
        public List<EmulationServer> Servers = new List<EmulationServer>();

        internal EmulationConfiguration Copy()
        {
            return JsonConvert.DeserializeObject<EmulationConfiguration>(JsonConvert.SerializeObject(this));
        }
    }
}

namespace IXVEVO.SEV.BL.EmulationServer
{
    public partial class EmulationServer
    {
        public string UriAddress { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}

namespace IXVEVO.PC.Web.LoadTest.SEV
{
    [Serializable]
    public partial class SEVEncryptionPasswordRequiredException : Exception
    {
        public const string SEV_ENCRYPTION_PASSWORD_REQUIRED_EXCEPTION = "The simulation project is encrypted: enter its password.";

        public SEVEncryptionPasswordRequiredException()
            : base(SEV_ENCRYPTION_PASSWORD_REQUIRED_EXCEPTION)
        {
        }
    }

    /// <summary>Edits a copy of a services-simulation configuration; UpdateEmulationConfiguration stores it.</summary>
    public partial class ServicesSimulationPresenter
    {
        /// <summary>The session key under which the page leaves the password of an encrypted project.</summary>
        public const string PROJECT_ENCRYPTION_PASSWORD = "SEV_PROJECT_ENCRYPTION_PASSWORD";

        protected EmulationConfiguration Configuration = new EmulationConfiguration();

        public event EventHandler OnEmulationConfigurationDataChanged;

        public IList<SimulatedService> Services
        {
            get { return Configuration.Services; }
        }

        /// <summary>Adds the services of the project in the zip (a *.vproj file); an encrypted zip needs the session's password.</summary>
        public void AddProject(string path)
        {
            var password = HttpContext.Current == null ? null : HttpContext.Current.Session[PROJECT_ENCRYPTION_PASSWORD] as string;
            SevProjectFile project;
            using (var zip = ZipFile.Read(path))
            {
                var entry = zip.FirstOrDefault(e => e.FileName.EndsWith(".vproj", StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    throw new InvalidDataException("The zip holds no services-simulation project (*.vproj).");
                if (entry.UsesEncryption && string.IsNullOrEmpty(password))
                    throw new SEVEncryptionPasswordRequiredException();
                using (var stream = new MemoryStream())
                {
                    if (entry.UsesEncryption)
                        entry.ExtractWithPassword(stream, password);
                    else
                        entry.Extract(stream);
                    stream.Position = 0;
                    using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true))
                        project = JsonConvert.DeserializeObject<SevProjectFile>(reader.ReadToEnd());
                }
            }
            foreach (var service in project.Services)
            {
                service.Project = project.Name;
                AddService(service, null, null);
            }
            Changed();
        }

        /// <summary>Adds the services that the virtualization server at the address runs, once its credentials are accepted.</summary>
        public void AddServicesFromServer(string url, string user, string password)
        {
            SevServerRecord server;
            lock (StandInData.Sync)
                server = SevData.Data.Servers.FirstOrDefault(s => SevData.Normalize(s.Uri) == SevData.Normalize(url));
            if (server == null)
                throw new InvalidOperationException(string.Format("No virtualization server answers at {0}.", url));
            if (!string.IsNullOrEmpty(server.User) && (server.User != user || server.Password != password))
                throw new UnauthorizedAccessException(string.Format("The server {0} refused the user name or password.", url));
            foreach (var name in server.Services)
                AddService(new SimulatedService { Name = name, Project = url, Server = server.Uri }, user, password);
            Changed();
        }

        public IList<EmulationServer> GetVirtualizationServers()
        {
            return Configuration.Servers;
        }

        public EmulationServer GetEmulationServer(string uri)
        {
            return Configuration.Servers.FirstOrDefault(s => SevData.Normalize(s.UriAddress) == SevData.Normalize(uri));
        }

        /// <summary>Sets the server's credentials ("User", "Password") for every service it runs.</summary>
        public void UpdateVirtualServersAtServices(string url, Hashtable credentials)
        {
            var server = GetEmulationServer(url);
            if (server == null)
                return;
            server.User = credentials["User"] as string;
            server.Password = credentials["Password"] as string;
            Changed();
        }

        public void SetServiceMode(string project, string service, string mode)
        {
            var found = Configuration.Services.FirstOrDefault(s => s.Project == project && s.Name == service);
            if (found != null)
                found.Mode = mode;
        }

        public virtual void UpdateEmulationConfiguration()
        {
        }

        private void AddService(SimulatedService service, string user, string password)
        {
            Configuration.Services.RemoveAll(s => s.Project == service.Project && s.Name == service.Name);
            service.Mode = service.Mode ?? "Simulate";
            Configuration.Services.Add(service);
            if (GetEmulationServer(service.Server) == null)
                Configuration.Servers.Add(new EmulationServer { UriAddress = service.Server, User = user, Password = password });
        }

        private void Changed()
        {
            var changed = OnEmulationConfigurationDataChanged;
            if (changed != null)
                changed(this, EventArgs.Empty);
        }
    }

    /// <summary>The services simulation of a designed test.</summary>
    public partial class ServicesSimulationDesignTimePresenter : ServicesSimulationPresenter
    {
        private readonly LTOM.Model.LoadTest _loadTest;

        public ServicesSimulationDesignTimePresenter(LTOM.Model.LoadTest loadTest)
        {
            _loadTest = loadTest;
            lock (StandInData.Sync)
                Configuration = loadTest.ServicesSimulation.Copy();
        }

        public override void UpdateEmulationConfiguration()
        {
            lock (StandInData.Sync)
                _loadTest.ServicesSimulation = Configuration.Copy();
        }
    }
}
