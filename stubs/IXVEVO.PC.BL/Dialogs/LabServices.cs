// Stand-in for the server's lab services: configuring a host's agent service account becomes a finished task in memory (no host is reached), and hosts' network profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.PCS.Lab
{
    /// <summary>What to configure on one host; AsyncTaskId is the task that does it.</summary>
    public partial class ConfigServiceParameters
    {
        public int HostId { get; set; }
        public string HostName { get; set; }
        public string LogicalHostName { get; set; }
        public string MiListener { get; set; }
        public bool UseSsl { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int AsyncTaskId { get; set; }
    }

    public partial class ServicesManager
    {
        /// <summary>Starts one configuration task per host and returns the parameters with their task ids.</summary>
        public List<ConfigServiceParameters> ConfigHostsService(List<ConfigServiceParameters> hosts, bool restartHost, bool bypassRunningTests)
        {
            lock (StandInData.Sync)
            {
                foreach (var host in hosts)
                {
                    var account = string.IsNullOrEmpty(host.UserName) ? "local system" : (string.IsNullOrEmpty(host.Domain) ? host.UserName : host.Domain + "\\" + host.UserName);
                    var task = new TaskRecord
                    {
                        Id = StandInData.NewId(), Type = "ConfigServiceHostRemoteTask", Description = string.Format("{0}: Configuring with {1} account", host.HostName, account),
                        StartTime = DateTime.Now, Owner = Security.SSO.AppContext.Current.UserName, Progress = 100, State = "Finished", Passed = true, FailureReason = ""
                    };
                    DialogsData.Data.Tasks.Add(task);
                    host.AsyncTaskId = task.Id;
                }
                return hosts.ToList();
            }
        }
    }
}

namespace IXVEVO.PC.PCS.Lab
{
    public partial class NetworkProfile
    {
        public bool EnableSSL { get; set; }
    }

    public static partial class Helper
    {
        /// <summary>The host's network profile: SSL as the lab host has it set.</summary>
        public static NetworkProfile GetNetworkProfile(string hostName, bool isLocalHost)
        {
            lock (StandInData.Sync)
            {
                var host = HostData.Data.Hosts.FirstOrDefault(h => string.Equals(h.Name, hostName, StringComparison.OrdinalIgnoreCase));
                return new NetworkProfile { EnableSSL = host != null && host.SSLEnabled };
            }
        }
    }
}
