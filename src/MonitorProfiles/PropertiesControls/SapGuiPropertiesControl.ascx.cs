/*
 * Edits an SAP GUI monitor. The connection server, user name and password live on the session
 * monitor, while the SAP server name and client go into the monitor's measurement data through
 * SapGuiProperties. Each postback stores the form and then reloads it, and the password is shown
 * only as a space mask of its length.
 */
using IXVEVO.PC.MonitorProfileManager.Monitors;
using System;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
	public partial class SapGuiPropertiesControl : MonitorPropertiesControlBase
	{
		protected override void CreateMonitorProperties()
		{
			_monitorProperties = new SapGuiProperties();
		}

		protected void Page_Load(Object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				LoadProperties();
			}
			else
			{
				StoreProperties();
				LoadProperties();
			}
		}


		public override void LoadProperties()
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				TxtServer.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName;
				TxtServer.Focus();
				TxtUserName.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName;
				string password = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password;
				if (!String.IsNullOrEmpty(password))
				{
					TxtPassword.Attributes["value"] = GetPasswordMask(password.Length);
				}
			}
			if (LoadMonitorData())
			{
				// These values come from the measurements tree. An empty or missing property
				// leaves the text box as it was.
				string strParam = GetMonitorDataProperty("client");
				if (!string.IsNullOrEmpty(strParam))
				{
					TxtClient.Text = strParam;
				}
				strParam = GetMonitorDataProperty("serverName");
				if (!string.IsNullOrEmpty(strParam))
				{
					TxtSapServer.Text = strParam;
				}
			}
		}

		public override void StoreProperties()
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				// Unlike the credentials, the server name is written even when it is empty.
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
				string password = IsPasswordMask(TxtPassword.Text) ? MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password : TxtPassword.Text;
				// Credentials reach the session only in add or update mode, and blank values are
				// skipped.
				SaveCredentials(TxtUserName.Text, password);
			}
			var txtPropMonitor = (SapGuiProperties)GetMonitorProperties();
			txtPropMonitor.ServerName = TxtSapServer.Text;
			txtPropMonitor.Client = TxtClient.Text;
			// The tree is rebuilt from the two SAP fields and written back to the session only
			// when that changed it.
			txtPropMonitor.InitializeMeasurements();
			if (txtPropMonitor.IsDirty)
			{
				SaveMonitorData();
			}
		}

		/// <summary>
		/// With includeServerField false, the server box and its label keep their current state.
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
