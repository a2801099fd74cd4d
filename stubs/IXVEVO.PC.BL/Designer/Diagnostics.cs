// Stand-in for the server's diagnostics of a designed test: which diagnostics modules run and on what share of Vusers, their servers and mediators (Seed/designer.json); no diagnostics server or mediator is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using IXVEVO.PC.BL.Diagnostics;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest.DiagnosticsObj;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class MediatorRecord
    {
        public int Id { get; set; }
        public string MachineNameIp { get; set; }
        public bool IsOverFireWall { get; set; }
    }

    /// <summary>The designer part's own seed (Seed/designer.json).</summary>
    public partial class DesignerSeed
    {
        public List<MediatorRecord> Mediators = new List<MediatorRecord>();
    }

    public static partial class DesignerData
    {
        public static DesignerSeed Data
        {
            get { return StandInData.Get<DesignerSeed>("designer"); }
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>The diagnostics modules, numbered as the designer's grid lists them.</summary>
    public enum DiagnosticsTypes
    {
        WebPage = 1,
        J2EENet = 2,
        Siebel = 3,
        SiebelDB = 4,
        Oracle11i = 5,
        SAP = 6
    }

    /// <summary>The share (%) of Vusers of a group that diagnostics samples.</summary>
    public partial class DiagnosticsDistribution
    {
        public string GroupName { get; set; }
        public int Distribution { get; set; }
    }
}

namespace IXVEVO.PC.BL.Diagnostics
{
    /// <summary>A diagnostics mediator of the lab.</summary>
    public partial interface IDiagnosticsMediator
    {
        int ID { get; }
        string MachineNameIp { get; }
        bool IsOverFireWall { get; }
    }

    public partial class DiagnosticsMediatorInfo : IDiagnosticsMediator
    {
        public int ID { get; set; }
        public string MachineNameIp { get; set; }
        public bool IsOverFireWall { get; set; }
    }

    public static partial class DiagnosticsData
    {
        /// <summary>The module's name as the mediators know it.</summary>
        public static string GetNameByTypeId(int typeId)
        {
            return ((DiagnosticsTypes)typeId).ToString();
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>A diagnostics module of the test.</summary>
    public abstract partial class Diagnostic
    {
        protected Diagnostic(DiagnosticsTypes type)
        {
            TypeId = (int)type;
            Name = type.ToString();
        }

        public int TypeId { get; private set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public partial class DiagnosticWebPage : Diagnostic
    {
        public DiagnosticWebPage() : base(DiagnosticsTypes.WebPage)
        {
        }
    }

    public struct DiagnosticsServer
    {
        public string Name { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>J2EE/.NET diagnostics: the probes the diagnostics server has, and those the test turns on.</summary>
    public partial class DiagnosticJ2EE : Diagnostic
    {
        public DiagnosticJ2EE() : base(DiagnosticsTypes.J2EENet)
        {
        }

        /// <summary>The project's diagnostics server; none, as the stand-in has no diagnostics server.</summary>
        public DiagnosticsServer? Server { get; set; }
        public bool IsUsingHttps { get; set; }
        /// <summary>The probes the test turns on, as &lt;Data&gt;&lt;row oid=.. isenabled=../&gt;&lt;/Data&gt;.</summary>
        public string SpecificDgsXml { get; set; }

        /// <summary>The probes of the diagnostics server; null when the project has no diagnostics server.</summary>
        public XmlDocument GetProbesData()
        {
            return null;
        }
    }

    public partial class DiagnosticSAP : Diagnostic
    {
        public DiagnosticSAP() : base(DiagnosticsTypes.SAP)
        {
            ClientNumber = -1;
            SystemNumber = -1;
        }

        public int MediatorId { get; set; }
        public string MediatorName { get; set; }
        public bool IsMediatorOverFirewall { get; set; }
        public int ClientNumber { get; set; }
        public string HostName { get; set; }
        public int SystemNumber { get; set; }
        public string RouterString { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>The diagnostics of a designed test.</summary>
    public partial class LoadTestDiagnostics
    {
        private readonly List<Diagnostic> _diagnostics = new List<Diagnostic>
        {
            new DiagnosticWebPage(), new DiagnosticJ2EE(), new DiagnosticsSiebel(), new DiagnosticsSiebelDB(), new DiagnosticsOracle11I(), new DiagnosticSAP()
        };

        internal LoadTestDiagnostics(IEnumerable<string> groupNames)
        {
            PercentLimit = -1;
            Distribution = groupNames.Select(g => new DiagnosticsDistribution { GroupName = g }).ToList();
        }

        public bool IsEnable { get; set; }
        /// <summary>The share of Vusers sampled; -1 until it is set.</summary>
        public int PercentLimit { get; set; }
        public List<DiagnosticsDistribution> Distribution { get; private set; }
        public bool IsOverFw { get; set; }
        public bool IsMonitorServerRequestEnabled { get; set; }
        public bool IsMIListener { get; set; }

        public DiagnosticJ2EE J2EENet
        {
            get { return (DiagnosticJ2EE)GetDiagnosticByType(DiagnosticsTypes.J2EENet); }
        }

        public DiagnosticSAP SAP
        {
            get { return (DiagnosticSAP)GetDiagnosticByType(DiagnosticsTypes.SAP); }
            set { _diagnostics[_diagnostics.FindIndex(d => d is DiagnosticSAP)] = value; }
        }

        /// <summary>The lab's diagnostics mediators.</summary>
        public IEnumerable<IDiagnosticsMediator> Mediators
        {
            get
            {
                lock (StandInData.Sync)
                    return DesignerData.Data.Mediators.Select(m => (IDiagnosticsMediator)new DiagnosticsMediatorInfo { ID = m.Id, MachineNameIp = m.MachineNameIp, IsOverFireWall = m.IsOverFireWall }).ToList();
            }
        }

        public bool IsMediatorDefined
        {
            get { return Mediators.Any(); }
        }

        public IDiagnosticsMediator GetMediatorById(int id)
        {
            return Mediators.FirstOrDefault(m => m.ID == id);
        }

        /// <summary>Whether the mediator answers for the module: the stand-in reaches no mediator, so none does.</summary>
        public bool TestMediator(string diagnosticsName, string machineNameIp)
        {
            return false;
        }

        public Diagnostic GetDiagnosticByType(DiagnosticsTypes type)
        {
            return _diagnostics.First(d => d.TypeId == (int)type);
        }

        public Diagnostic FindDiagnosticByTypeId(int typeId)
        {
            return _diagnostics.FirstOrDefault(d => d.TypeId == typeId);
        }
    }

    public partial class DesignLoadTest
    {
        /// <summary>Whether the project has a diagnostics server: the stand-in has none.</summary>
        public bool? IsProjectHasDiagnosticsServer()
        {
            return false;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest.DiagnosticsObj
{
    public partial class MediatorServer
    {
        public string ServerName { get; set; }
        public string Platform { get; set; }
        public bool IsUsingSecureShell { get; set; }
        public string LogDirectory { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string PrivateKeyFile { get; set; }
        public string Domain { get; set; }

        internal MediatorServer Copy()
        {
            return (MediatorServer)MemberwiseClone();
        }
    }

    public partial class SiebelMediatorServer : MediatorServer
    {
        public string ServerType { get; set; }
        public string ServerId { get; set; }
    }

    /// <summary>A diagnostics module that a mediator runs against the application's servers.</summary>
    public abstract partial class DiagnosticsMediator : Diagnostic
    {
        protected DiagnosticsMediator(DiagnosticsTypes type) : base(type)
        {
            Servers = new List<MediatorServer>();
        }

        public int MediatorId { get; set; }
        public string MediatorName { get; set; }
        public bool IsMediatorOverFirewall { get; set; }
        public List<MediatorServer> Servers { get; set; }

        public void AddServer(MediatorServer server)
        {
            Servers.Add(server);
        }

        /// <summary>A copy to edit: its server list is its own.</summary>
        public DiagnosticsMediator Clone()
        {
            var copy = (DiagnosticsMediator)MemberwiseClone();
            copy.Servers = Servers.Select(s => s.Copy()).ToList();
            return copy;
        }
    }

    public partial class DiagnosticsSiebel : DiagnosticsMediator
    {
        public DiagnosticsSiebel() : base(DiagnosticsTypes.Siebel)
        {
        }
    }

    public partial class DiagnosticsSiebelDB : DiagnosticsMediator
    {
        public DiagnosticsSiebelDB() : base(DiagnosticsTypes.SiebelDB)
        {
        }
    }

    public partial class DiagnosticsOracle11I : DiagnosticsMediator
    {
        public DiagnosticsOracle11I() : base(DiagnosticsTypes.Oracle11i)
        {
        }
    }
}
