// Stand-in for the server's remote load-generator configuration (over-firewall settings): settings kept per host, updates run as tasks that end a second after they start.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using Mercury.PC.BL.LGConfig;

namespace Mercury.PC.BL.OFW
{
    public enum ResourceStatus
    {
        Init,
        Ready,
        Failed
    }

    /// <summary>A load generator as the over-firewall configuration names it.</summary>
    public partial class Resource
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string LogicalName { get; set; }
        public ResourceStatus Status { get; set; }
        public string MIListener { get; set; }
        public int PoolingTimeout { get; set; }
        public int Platform { get; set; }
        public int ResourceType { get; set; }
    }
}

namespace Mercury.PC.BL.LGConfig
{
    public enum Connection
    {
        DirectConnection,
        ProxyConnection
    }

    public enum Certificate
    {
        DoNotCheck,
        Check
    }

    public enum TaskStatus
    {
        Init,
        InProgress,
        Success,
        Failure
    }

    public partial interface ILGSettings
    {
        int ConnectionTimeout { get; }
        string MIListenerUserName { get; }
        string MIListenerPassword { get; }
        Connection ConnectionType { get; }
        string ProxyName { get; }
        int ProxyPort { get; }
        string ProxyUsername { get; }
        string ProxyPassword { get; }
        string ProxyDomain { get; }
        bool UseSSL { get; }
        Certificate ServerCertificate { get; }
        string PrivateKeyPassword { get; }
        bool UseClientCertificate { get; }
    }

    public partial class LGSettings : ILGSettings
    {
        public int ConnectionTimeout { get; set; }
        public string MIListenerUserName { get; set; }
        /// <summary>Null on an update means "keep the stored password"; the same holds for the other passwords.</summary>
        public string MIListenerPassword { get; set; }
        public Connection ConnectionType { get; set; }
        public string ProxyName { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
        public bool UseSSL { get; set; }
        public Certificate ServerCertificate { get; set; }
        public string PrivateKeyPassword { get; set; }
        public bool UseClientCertificate { get; set; }
    }

    public partial interface ILGTaskStatus
    {
        TaskStatus Status { get; }
        string Error { get; }
    }

    public partial class RemoteLGConfig
    {
        private static readonly Dictionary<int, LGTask> _tasks = new Dictionary<int, LGTask>();

        /// <summary>The host's stored settings; a host the stand-in does not know gets the defaults.</summary>
        public ILGSettings GetLGSettings(int id, string name, string logicalName, int platform, string miListener, string agent, string user, string password, string hostName, int resourceType)
        {
            lock (StandInData.Sync)
            {
                LGSettings settings;
                var all = StandInData.Get<LGConfigSeed>("lgconfig").Settings;
                if (!all.TryGetValue(name, out settings))
                    all[name] = settings = new LGSettings { ConnectionTimeout = 20, MIListenerUserName = string.Empty };
                return settings;
            }
        }

        /// <summary>Starts storing the settings on the host and returns the task's id.</summary>
        public int StartUpdateLGSettings(ILGSettings settings, int id, string name, string logicalName, int platform, string miListener, string user, string password, string hostName, int resourceType)
        {
            var stored = (LGSettings)GetLGSettings(id, name, logicalName, platform, miListener, null, user, password, hostName, resourceType);
            var task = new LGTask { Started = DateTime.UtcNow, Settings = settings, Target = stored };
            lock (StandInData.Sync)
            {
                var taskId = StandInData.NewId();
                _tasks[taskId] = task;
                return taskId;
            }
        }

        /// <summary>The task's state, or null for an unknown task. A task is in progress for its first second, then applies the settings.</summary>
        public ILGTaskStatus GetTaskStatus(int taskId)
        {
            lock (StandInData.Sync)
            {
                LGTask task;
                if (!_tasks.TryGetValue(taskId, out task))
                    return null;
                if (task.Status == TaskStatus.InProgress && DateTime.UtcNow - task.Started >= TimeSpan.FromSeconds(1))
                {
                    task.Apply();
                }
                return task;
            }
        }

        private class LGTask : ILGTaskStatus
        {
            public LGTask()
            {
                Status = TaskStatus.InProgress;
            }

            public DateTime Started;
            public ILGSettings Settings;
            public LGSettings Target;
            public TaskStatus Status { get; private set; }
            public string Error { get { return null; } }

            public void Apply()
            {
                Target.ConnectionTimeout = Settings.ConnectionTimeout;
                Target.MIListenerUserName = Settings.MIListenerUserName;
                Target.MIListenerPassword = Settings.MIListenerPassword ?? Target.MIListenerPassword;
                Target.ConnectionType = Settings.ConnectionType;
                Target.ProxyName = Settings.ProxyName;
                Target.ProxyPort = Settings.ProxyPort;
                Target.ProxyUsername = Settings.ProxyUsername;
                Target.ProxyPassword = Settings.ProxyPassword ?? Target.ProxyPassword;
                Target.ProxyDomain = Settings.ProxyDomain;
                Target.UseSSL = Settings.UseSSL;
                Target.ServerCertificate = Settings.ServerCertificate;
                Target.PrivateKeyPassword = Settings.PrivateKeyPassword ?? Target.PrivateKeyPassword;
                Target.UseClientCertificate = Settings.UseClientCertificate;
                Status = TaskStatus.Success;
            }
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class LGConfigSeed
    {
        public Dictionary<string, LGSettings> Settings = new Dictionary<string, LGSettings>(StringComparer.OrdinalIgnoreCase);
    }
}
