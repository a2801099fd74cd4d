// Stand-in for the hosts presenter's commands of the lab hosts view (remove, reboot, check, reconfigure) and the cloud host fields, over the hosts of Seed/hosts.json; no machine is reached: reboot, check and reconfigure are lab tasks that end when they start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class HostRecord
	{
		/// <summary>The provisioning request of a cloud host.</summary>
		public string CloudRequestId { get; set; }
	}
}

namespace IXVEVO.PC.QC.Common
{
	public static partial class QCListNames
	{
		public static partial class ListNames
		{
			public const string HOST_SOURCE_CLOUD = "Cloud";
		}
	}
}

namespace IXVEVO.PC.Web.Model.Api
{
	public partial interface IHost
	{
		/// <summary>"Local" or "Cloud".</summary>
		string Source { get; }
		bool IsCloudHost { get; }
		bool IsOFW { get; }
		string CloudRequestId { get; }
		bool IsHostTerminationFailed { get; }
		bool IsHostProvisionFailedOnALMChecks { get; }
		string SourceHtml { get; }
		string PurposeHtml { get; }
		/// <summary>The host's last lab task, as the grid shows it.</summary>
		string HostTaskHtml { get; }
	}
}

namespace IXVEVO.PC.Web.Model.Impl
{
	public partial class HostView
	{
		private HostRecord Record
		{
			get
			{
				lock (StandInData.Sync)
					return HostData.Data.Hosts.FirstOrDefault(h => h.Id == Id) ?? new HostRecord();
			}
		}

		public string Source
		{
			get { return Record.Source ?? QC.Common.QCListNames.ListNames.HOST_SOURCE_LOCAL; }
		}

		public bool IsCloudHost
		{
			get { return Source == QC.Common.QCListNames.ListNames.HOST_SOURCE_CLOUD; }
		}

		public bool IsOFW
		{
			get { return Record.IsOFW; }
		}

		public string CloudRequestId
		{
			get { return Record.CloudRequestId ?? ""; }
		}

		public bool IsHostTerminationFailed
		{
			get { return IsCloudHost && State == "Termination Failed"; }
		}

		public bool IsHostProvisionFailedOnALMChecks
		{
			get { return IsCloudHost && State == "Provision Failed"; }
		}

		public string SourceHtml
		{
			get { return HttpUtility.HtmlEncode(Source); }
		}

		public string PurposeHtml
		{
			get { return HttpUtility.HtmlEncode(Purpose); }
		}

		public string HostTaskHtml
		{
			get
			{
				var name = Name;
				lock (StandInData.Sync)
				{
					var task = DialogsData.Data.Tasks.Where(t => t.Description != null && t.Description.StartsWith(name + ":")).OrderByDescending(t => t.Id).FirstOrDefault();
					return task == null ? "&nbsp;" : HttpUtility.HtmlEncode(task.Type + " " + task.State);
				}
			}
		}
	}
}

namespace IXVEVO.PC.Web.Presentation.Api
{
	public partial interface IHostsPresenter
	{
		/// <summary>Removes the hosts from the lab (a cloud host is terminated).</summary>
		void RemoveHost(bool isCloudHost, IList<int> hostIds);
		/// <summary>Reboots the selected host: a lab task.</summary>
		void Reboot();
		/// <summary>Checks the selected host: a lab task; the address of its check results.</summary>
		string Check();
		/// <summary>Reconfigures the selected host: a lab task.</summary>
		void ReconfigureHost();
	}
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
	public partial class Presenter
	{
		public void RemoveHost(bool isCloudHost, IList<int> hostIds)
		{
			lock (StandInData.Sync)
				foreach (var id in hostIds)
				{
					var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == id);
					if (record == null)
						throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", id));
					HostData.Data.Hosts.Remove(record);
					if (SelectedHostId == id)
						SetSelectedHost(-1);
				}
		}

		public void Reboot()
		{
			HostTask("RebootHostTask", "Rebooting");
		}

		public string Check()
		{
			var host = HostTask("CheckHostTask", "Checking");
			return string.Format("/loadtest/Hosts/HostCheckResults.aspx?hostName={0}&entity=LabHost", HttpUtility.UrlEncode(host.Name));
		}

		public void ReconfigureHost()
		{
			HostTask("ReconfigureHostTask", "Reconfiguring");
		}

		/// <summary>Runs a task on the selected host: the task is logged as finished and the host's event log tells of it.</summary>
		private HostRecord HostTask(string type, string action)
		{
			lock (StandInData.Sync)
			{
				var host = HostData.Data.Hosts.FirstOrDefault(h => h.Id == SelectedHostId);
				if (host == null)
					throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", SelectedHostId));
				DialogsData.Data.Tasks.Add(new TaskRecord
				{
					Id = StandInData.NewId(), Type = type, Description = string.Format("{0}: {1}", host.Name, action), StartTime = DateTime.Now,
					Owner = Security.SSO.AppContext.Current.UserName, Progress = 100, State = "Finished", Passed = true, FailureReason = ""
				});
				DashboardLog.Add(EventLogType.Host, host.Id, string.Format("{0} host {1}: done.", action, host.Name));
				return host;
			}
		}
	}
}
