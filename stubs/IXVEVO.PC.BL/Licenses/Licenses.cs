// Stand-in for the server's licence management: it lists the licences installed before (Seed/licenses.json, all of them expired) and always refuses: no key or file is valid, no module is licensed, nothing is installed.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Licenses.Model;
using IXVEVO.PC.Licenses.Model.Api;
using IXVEVO.PC.Licenses.PresenterInterfaces;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class LicenseRecord
	{
		public string Key { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime ExpirationDate { get; set; }
		public int Capacity { get; set; }
		public int Vusers { get; set; }
		public int ConcurrentRuns { get; set; }
		public string Host { get; set; }
	}

	public partial class LicensesSeed
	{
		public List<LicenseRecord> Installed = new List<LicenseRecord>();
	}

	public static partial class LicenseData
	{
		public static List<LicenseRecord> Installed
		{
			get { return StandInData.Get<LicensesSeed>("licenses").Installed; }
		}

		public static ILicense ToLicense(LicenseRecord record)
		{
			return new License
			{
				FacotryLicense = record.Key, Name = record.Name, Type = record.Type, StartDate = record.StartDate, ExpirationDate = record.ExpirationDate,
				Capacity = record.Capacity, Vusers = record.Vusers, ConcurrentRuns = record.ConcurrentRuns, Host = record.Host,
				IsHidden = record.ExpirationDate < DateTime.Today
			};
		}

		/// <summary>The installed licences that have not expired.</summary>
		public static IEnumerable<ILicense> InForce()
		{
			lock (StandInData.Sync)
				return Installed.Select(ToLicense).Where(l => !l.IsHidden).ToList();
		}
	}
}

namespace IXVEVO.PC.Licenses.Model.Api
{
	public enum LicenseStatus
	{
		Success,
		Warning,
		ValidLicense,
		Invalid,
		Expired,
		NotPermittedLicenseContent,
		LicenseAlreadyExists,
		VUDSBeforePC
	}

	public enum LicenseDescriptor
	{
		None
	}

	public partial interface ILicense
	{
		/// <summary>The licence key as it was issued.</summary>
		string FacotryLicense { get; }
		/// <summary>Expired: hidden while obsolete licences are hidden.</summary>
		bool IsHidden { get; }
		bool IsAlreadyExists { get; }
	}

	public partial class License : ILicense
	{
		public string FacotryLicense { get; set; }
		public bool IsHidden { get; set; }
		public bool IsAlreadyExists { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? ExpirationDate { get; set; }
		public int Capacity { get; set; }
		public int Vusers { get; set; }
		public int ConcurrentRuns { get; set; }
		public string Host { get; set; }
	}
}

namespace IXVEVO.PC.Licenses.Model
{
	public partial class PCDetailsSummary
	{
		public int TotalVusers { get; set; }
		public int TotalConcurrentRuns { get; set; }
		public string NextExpirationDate { get; set; }
		public int TotalPurchasedVusers { get; set; }
		public int TotalRemainingVusers { get; set; }
		public int UnassignedProject { get; set; }
	}

	public partial class HostVUsersSummary
	{
		public string Host { get; set; }
		public int Vusers { get; set; }
	}
}

namespace IXVEVO.PC.Licenses.PresenterInterfaces
{
	public partial interface IShowLicenses
	{
		IList<ILicense> LoadLicenses();
		IList<ILicense> GetLicenses();
		IList<ILicense> ResolveLicenses(IList<string> keys);
	}

	public partial interface IToolbar
	{
		LicenseStatus AddLicense(string key, string clientLocale);
		void SetHiddenState(bool hide);
	}

	public partial interface IPCDetails
	{
		PCDetailsSummary GetPCSummaryDetails();
	}
}

namespace IXVEVO.PC.Licenses.Presenters
{
	/// <summary>A session's view of the licences: whether obsolete ones are hidden.</summary>
	public partial class LicensePresenter : IShowLicenses, IToolbar, IPCDetails
	{
		public LicensePresenter()
		{
			HideObsoleteLicenses = true;
		}

		public bool HideObsoleteLicenses { get; private set; }

		public IList<ILicense> LoadLicenses()
		{
			lock (StandInData.Sync)
				return LicenseData.Installed.Select(LicenseData.ToLicense).ToList();
		}

		public IList<ILicense> GetLicenses()
		{
			return LoadLicenses();
		}

		/// <summary>What the keys would install: a key already installed is marked so; no other key can be read.</summary>
		public IList<ILicense> ResolveLicenses(IList<string> keys)
		{
			lock (StandInData.Sync)
				return keys.Select(k =>
				{
					var installed = LicenseData.Installed.FirstOrDefault(r => r.Key == k);
					return installed == null ? new License { FacotryLicense = k } : (ILicense)new License { FacotryLicense = k, Name = installed.Name, Type = installed.Type, IsAlreadyExists = true };
				}).ToList();
		}

		/// <summary>Always refused: an installed key already exists, any other key is invalid.</summary>
		public LicenseStatus AddLicense(string key, string clientLocale)
		{
			lock (StandInData.Sync)
				return LicenseData.Installed.Any(r => r.Key == key) ? LicenseStatus.LicenseAlreadyExists : LicenseStatus.Invalid;
		}

		public void SetHiddenState(bool hide)
		{
			HideObsoleteLicenses = hide;
		}

		/// <summary>Totals of the licences in force (none in the stand-in); the next expiry is empty when none expires.</summary>
		public PCDetailsSummary GetPCSummaryDetails()
		{
			var inForce = LicenseData.InForce().Cast<License>().ToList();
			var next = inForce.Where(l => l.ExpirationDate.HasValue).OrderBy(l => l.ExpirationDate).FirstOrDefault();
			return new PCDetailsSummary
			{
				TotalVusers = inForce.Sum(l => l.Vusers),
				TotalConcurrentRuns = inForce.Sum(l => l.ConcurrentRuns),
				NextExpirationDate = next == null ? string.Empty : next.ExpirationDate.Value.ToShortDateString(),
				TotalPurchasedVusers = inForce.Sum(l => l.Capacity),
				TotalRemainingVusers = inForce.Sum(l => l.Capacity - l.Vusers),
				UnassignedProject = inForce.Where(l => string.IsNullOrEmpty(l.Host)).Sum(l => l.Vusers)
			};
		}

		/// <summary>Vusers of the licences in force, by host.</summary>
		public IList<HostVUsersSummary> GetHostVUsersSummary()
		{
			return LicenseData.InForce().Cast<License>().Where(l => !string.IsNullOrEmpty(l.Host))
				.GroupBy(l => l.Host).Select(g => new HostVUsersSummary { Host = g.Key, Vusers = g.Sum(l => l.Vusers) }).ToList();
		}
	}

	public static partial class LicenseHelper
	{
		public static IShowLicenses GetIShowLicensesPresenter(LicensePresenter presenter)
		{
			return presenter;
		}

		public static IToolbar GetIToolbarPresenter(LicensePresenter presenter)
		{
			return presenter;
		}

		public static IPCDetails GetIPCDetailsPresenter(LicensePresenter presenter)
		{
			return presenter;
		}
	}
}
