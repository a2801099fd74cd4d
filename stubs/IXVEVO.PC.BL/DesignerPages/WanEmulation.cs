// Stand-in for the server's WAN emulation settings of a designed test's hosts: each load generator of the groups keeps its emulation (location, on/off, the editor's XML) with the design; no emulator is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace IXVEVO.PC.BL.OFW { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.LoadTest.Aggregator.PCModelDataManipulators { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LTOM.Model.Components.ComponentsDataManipulators { internal static class NamespaceAnchor { } }
namespace IXVEVO.LT.Design.Model { internal static class NamespaceAnchor { } }

namespace IXVEVO.PC.LTOM.Model
{
	/// <summary>A host's WAN emulation: Enabled is 1 when on.</summary>
	[Serializable]
	public partial class WANEmulationSettings
	{
		public string HostName { get; set; }
		public string LocationName { get; set; }
		public int Enabled { get; set; }
		public string ConfigurationXML { get; set; }
		public string EmulationXML { get; set; }
	}

	public abstract partial class HostBase
	{
		private WANEmulationSettings _wanEmulation;

		/// <summary>Not part of the host as the test service sends it.</summary>
		[ScriptIgnore]
		public WANEmulationSettings WANEmulation
		{
			get { return _wanEmulation ?? (_wanEmulation = new WANEmulationSettings { HostName = Name, LocationName = "", ConfigurationXML = "", EmulationXML = "" }); }
		}
	}

	public partial class GroupDataManagerBase
	{
		/// <summary>The emulation of each host of the groups, once a host name (the host that getHostDataByName finds).</summary>
		public ICollection<WANEmulationSettings> GetWANEmulationSettings()
		{
			return Groups.SelectMany(g => g.Hosts).GroupBy(h => h.Name).Select(h => h.First().WANEmulation).ToList();
		}
	}
}
