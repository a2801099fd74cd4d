/*
 * Edits the server, user name and password of the monitor held in session storage, and when that
 * monitor's ID is "5674" also writes those values into an OracleProperties measurement set. Each
 * postback first stores the form into the session monitor and then reloads the form from it. The
 * password is never sent back to the page: a run of spaces of the same length stands in for it and
 * is recognised when it comes back.
 */
using IXVEVO.PC.MonitorProfileManager.Monitors;
using IXVEVO.PC.LTOM.Model;
using System;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
	public partial class MonitorPropertiesControl : MonitorPropertiesControlBase
	{
		/// <summary>
		/// Leaves _monitorProperties untouched for any other ID, so only the "5674" monitor gets an
		/// OracleProperties object here.
		/// </summary>
		protected override void CreateMonitorProperties()
		{
			var monitorID = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MonitorID;
			if (!string.IsNullOrEmpty(monitorID) && monitorID == "5674")
				_monitorProperties = new OracleProperties();
		}

		protected void Page_Load(Object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				LoadProperties();
			}
			else
			{
				// Because the form is stored and then reloaded, a cleared field is refilled:
				// SaveEditMonitorParams skips empty values, so an emptied server box shows the old
				// session name again.
				StoreProperties();
				LoadProperties();
			}
		}

		public override void LoadProperties()
		{
			if(MonitorProfileSessionStorage.GetMonitorInfo(Session) == null)
			{
				return;
			}
			Monitor monitor = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor;
			if(monitor == null)
			{
				return;
			}
			TxtServer.Text = monitor.ServerName;
			TxtServer.Focus();
			TxtUserName.Text = monitor.UserName;
			string password = monitor.Password;
			if (!String.IsNullOrEmpty(password))
			{
				// A 6-character password becomes six spaces here, and StoreProperties treats an
				// all-space value as unchanged.
				TxtPassword.Attributes["value"] = GetPasswordMask(password.Length);
			}
		}

		public override void StoreProperties()
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) == null || MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor == null)
			{
				return;
			}
			// If the box still holds only the space mask, the session password is kept instead of
			// being overwritten with spaces.
			string password = IsPasswordMask(TxtPassword.Text) ? MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password : TxtPassword.Text;
			SaveEditMonitorParams(TxtServer.Text, TxtUserName.Text, password);
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MonitorID == "5674")
			{
				var oracleProperties = (OracleProperties)GetMonitorProperties();
				oracleProperties.Username = TxtUserName.Text;
				oracleProperties.Password = password;
				oracleProperties.Server = TxtServer.Text;

				// Measurements are rebuilt from the new values, and the session XML is rewritten
				// only when that changed something.
				oracleProperties.InitializeMeasurements();
				if (oracleProperties.IsDirty)
				{
					SaveMonitorData();
				}
			}
		}

		/// <summary>
		/// With includeServerField false only the user name and password pair changes, and the
		/// server box keeps its current state.
		/// </summary>
		public override void EnableCredentialsFields(bool includeServerField)
		{
			if (includeServerField)
			{
				TxtServer.Enabled = true;
				LabelServer.Enabled = true;
			}
			LabelUserName.Enabled = true;
			TxtUserName.Enabled = true;
			LabelPassword.Enabled = true;
			TxtPassword.Enabled = true;
		}

		public override void DisableCredentialsFields(bool includeServerField)
		{
			if (includeServerField)
			{
				TxtServer.Enabled = false;
				LabelServer.Enabled = false;
			}
			LabelUserName.Enabled = false;
			TxtUserName.Enabled = false;
			LabelPassword.Enabled = false;
			TxtPassword.Enabled = false;
		}
	}
}
