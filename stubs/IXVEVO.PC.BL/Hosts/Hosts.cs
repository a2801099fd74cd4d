// Stand-in for the server's lab hosts and the lab and host-management proxies that reach them: hosts, their components, programs, services, check results and processes kept in memory, seeded from Seed/hosts.json; nothing reaches a host.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PCS;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class HostRecord
	{
		public HostRecord()
		{
			Components = new List<string>();
			Installations = new List<InstalledProgram>();
			Services = new List<HostService>();
			CheckResults = new List<HostCheckResult>();
			Processes = new List<Process>();
		}

		public string Name { get; set; }
		public string LogicalName { get; set; }
		/// <summary>"Windows  Host", "Windows Standalone LG" or "Unix Load Generator".</summary>
		public string Installation { get; set; }
		/// <summary>"Cloud" for a cloud load generator.</summary>
		public string Source { get; set; }
		public bool IsOFW { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }
		public string MIListnerName { get; set; }
		/// <summary>What the host's installer database reports of the installed product.</summary>
		public string MsiProductInfo { get; set; }
		public List<string> Components { get; set; }
		public List<InstalledProgram> Installations { get; set; }
		public List<HostService> Services { get; set; }
		public List<HostCheckResult> CheckResults { get; set; }
		public List<Process> Processes { get; set; }
	}

	public partial class ServerRecord
	{
		public ServerRecord()
		{
			Processes = new List<Process>();
		}

		public string MachineName { get; set; }
		public List<Process> Processes { get; set; }
	}

	public partial class HostsSeed
	{
		public List<HostRecord> Hosts = new List<HostRecord>();
		public List<ServerRecord> Servers = new List<ServerRecord>();
		public Dictionary<string, string> GeneralSettings = new Dictionary<string, string>();
	}

	public static partial class HostData
	{
		public static HostsSeed Data
		{
			get { return StandInData.Get<HostsSeed>("hosts"); }
		}

		/// <summary>The lab host of that name (any case); a host that is not in the lab cannot be reached.</summary>
		public static HostRecord Reach(string name)
		{
			var host = Data.Hosts.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
			if (host == null)
				throw new InvalidOperationException(string.Format("Host '{0}' is not in the lab.", name));
			return host;
		}

		public static ServerRecord ReachServer(string machineName)
		{
			var server = Data.Servers.FirstOrDefault(s => string.Equals(s.MachineName, machineName, StringComparison.OrdinalIgnoreCase));
			if (server == null)
				throw new InvalidOperationException(string.Format("Server '{0}' is not in the system.", machineName));
			return server;
		}

		/// <summary>Ends the process: it leaves the machine's list.</summary>
		public static void Kill(List<Process> processes, Process process)
		{
			if (processes.RemoveAll(p => p.ID == process.ID) == 0)
				throw new InvalidOperationException(string.Format("There is no process {0}.", process.ID));
		}
	}

	public partial class InstalledProgram
	{
		public string Name { get; set; }
		public string Version { get; set; }
		public string Publisher { get; set; }
	}

	public partial class HostService
	{
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string Status { get; set; }
		public string StartupType { get; set; }
	}

	public partial class HostCheckResult
	{
		public string Check { get; set; }
		public string Result { get; set; }
		public string Details { get; set; }
	}
}

namespace IXVEVO.PC.BL.Hosts
{
	public enum HostState
	{
		Occupied,
		Free,
		Available,
		Operational,
		Non_Operational,
		Unavailable,
		Active,
		Idle
	}

	public partial interface IHost
	{
		string Name { get; set; }
		string LogicalName { get; set; }
		string Installation { get; set; }
		string Source { get; set; }
		bool IsOFW { get; }
		string UserName { get; }
		string Password { get; }
		string Domain { get; set; }
		string MIListnerName { get; set; }
	}

	public partial class LabHost : IHost
	{
		public string Name { get; set; }
		public string LogicalName { get; set; }
		public string Installation { get; set; }
		public string Source { get; set; }
		public bool IsOFW { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }
		public string MIListnerName { get; set; }
	}

	public partial interface IHostBL
	{
		IList<IHost> GetByNames(IEnumerable<string> names);
	}

	public partial class HostBL : IHostBL
	{
		/// <summary>The lab hosts of those names; names the lab has not are left out.</summary>
		public IList<IHost> GetByNames(IEnumerable<string> names)
		{
			lock (StandInData.Sync)
				return HostData.Data.Hosts.Where(h => names.Contains(h.Name, StringComparer.OrdinalIgnoreCase))
					.Select(LabHost.From).ToList();
		}
	}
}

namespace IXVEVO.PC.PCS
{
	public enum HostInstallationType
	{
		WindowsTopaz,
		WindowLoadGenerator,
		UnixLoadGenerator,
		UNIX,
		StandaloneWindows,
		Windows
	}

	public partial class Host
	{
		public string HostName { get; set; }
		public string LogicalName { get; set; }
		public bool IsOFW { get; set; }
		public string LoginUser { get; set; }
		public string LoginPassword { get; set; }
		public string LoginDomain { get; set; }
		public string MIListener { get; set; }
		public HostInstallationType Installation { get; set; }
	}

	public partial class Server
	{
		public string MachineName { get; set; }
	}

	public partial class Process
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public int CPUUsage { get; set; }
		public int MemoryUsage { get; set; }
		/// <summary>Seconds since the process started.</summary>
		public double ElapsedTime { get; set; }
	}

	public partial class Component
	{
		public string Name { get; set; }
	}

	/// <summary>The server's lab service: what it knows of the lab's hosts and servers.</summary>
	public partial interface ILabProxy : IDisposable
	{
		Component[] GetHostComponents(Host host, bool isCloudHost);
		Process[] GetHostProcesses(Host host);
		Process[] GetServerProcesses(Server server);
		void KillHostProcess(Host host, Process process);
		void KillServerProcess(Server server, Process process);
	}

	public static partial class LabProxyFactory
	{
		public static ILabProxy GetProxy(string serverUri)
		{
			return new LabProxy();
		}
	}

	public partial class LabProxy : ILabProxy
	{
		public Component[] GetHostComponents(Host host, bool isCloudHost)
		{
			lock (StandInData.Sync)
				return HostData.Reach(host.HostName).Components.Select(c => new Component { Name = c }).ToArray();
		}

		public Process[] GetHostProcesses(Host host)
		{
			lock (StandInData.Sync)
				return HostData.Reach(host.HostName).Processes.ToArray();
		}

		public Process[] GetServerProcesses(Server server)
		{
			lock (StandInData.Sync)
				return HostData.ReachServer(server.MachineName).Processes.ToArray();
		}

		public void KillHostProcess(Host host, Process process)
		{
			lock (StandInData.Sync)
				HostData.Kill(HostData.Reach(host.HostName).Processes, process);
		}

		public void KillServerProcess(Server server, Process process)
		{
			lock (StandInData.Sync)
				HostData.Kill(HostData.ReachServer(server.MachineName).Processes, process);
		}

		public void Dispose()
		{
		}
	}
}

namespace IXVEVO.PC.LTOP.Proxy
{
	/// <summary>The host-management service of the host named by HostName.</summary>
	public partial interface ILTOPManagementProxy : IDisposable
	{
		string HostName { get; set; }
		string GetMsiProductInfo(bool productName, bool productVersion, bool productCode);
		IList<InstalledProgram> GetInstallations();
		IList<HostService> GetServices(string domain, string user, string password);
		IList<HostCheckResult> GetHostCheckResultsDefault(int checkId);
	}

	public partial class LTOPManagementProxy : ILTOPManagementProxy
	{
		public string HostName { get; set; }

		public string GetMsiProductInfo(bool productName, bool productVersion, bool productCode)
		{
			lock (StandInData.Sync)
				return HostData.Reach(HostName).MsiProductInfo;
		}

		public IList<InstalledProgram> GetInstallations()
		{
			lock (StandInData.Sync)
				return HostData.Reach(HostName).Installations.ToList();
		}

		public IList<HostService> GetServices(string domain, string user, string password)
		{
			lock (StandInData.Sync)
				return HostData.Reach(HostName).Services.ToList();
		}

		/// <summary>The results of the host's default checks.</summary>
		public IList<HostCheckResult> GetHostCheckResultsDefault(int checkId)
		{
			lock (StandInData.Sync)
				return HostData.Reach(HostName).CheckResults.ToList();
		}

		public void Dispose()
		{
		}
	}
}

namespace IXVEVO.PC.Globalization
{
	/// <summary>The server's localized texts by key.</summary>
	public static partial class ResourceManager
	{
		public static readonly IDictionary<StringKey, string> ExceptionMessages = new Dictionary<StringKey, string>
		{
			{ StringKey.MSG_UNAUTHORIZED_ACTION, "The user is not authorized to perform this action{0}." }
		};
	}
}

namespace IXVEVO.PC.BL.GeneralSettings
{
	public partial interface IGeneralSetting
	{
		string Value { get; }
	}

	public partial class GeneralSetting : IGeneralSetting
	{
		public string Value { get; set; }
	}
}

namespace IXVEVO.PC.RTS.BL
{
	public partial class RTSGeneralSettings
	{
		/// <summary>The server's general settings by name (Seed/hosts.json "GeneralSettings").</summary>
		public static IDictionary<string, IGeneralSetting> GetGeneralSettingsResources()
		{
			lock (StandInData.Sync)
				return HostData.Data.GeneralSettings.ToDictionary(s => s.Key, s => (IGeneralSetting)new GeneralSetting { Value = s.Value });
		}
	}
}

namespace IXVEVO.LT.Logger
{
	public static partial class LoggerExtensions
	{
		public static void Debug(this ILTLogger logger, Exception ex)
		{
			logger.Debug(ex.Message, ex);
		}
	}
}
