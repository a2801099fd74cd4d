/*
 * Shared base for the monitor property user controls. It reads and writes the monitor being edited
 * in session storage and wraps a lazily built GeneralMonitorProperties object that holds the
 * measurements XML as a tree. Subclasses choose the properties type by overriding
 * CreateMonitorProperties, fill the form in LoadProperties and push it back in StoreProperties.
 * Tree edits go through GetMonitorProperties, which reparses the session XML on each call, and
 * they reach the session only when SaveMonitorData serialises the tree back.
 */
using IXVEVO.PC.MonitorProfileManager;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using System;
using System.Xml.Linq;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
	public abstract class MonitorPropertiesControlBase : UserControl, IMonitorPropertiesControl
	{
		#region Fields

		/// <summary>
		/// GetPasswordMask writes a literal space rather than this constant, so the two must stay
		/// the same character for IsPasswordMask to recognise its own mask.
		/// </summary>
		protected const char PASSWORD_MASK_CHAR = ' ';
		/// <summary>
		/// Set by CreateMonitorProperties on first use. SaveMonitorData reads it directly, so an
		/// earlier GetMonitorProperties call must have set it.
		/// </summary>
		protected GeneralMonitorProperties _monitorProperties;

		#endregion

		public abstract void LoadProperties();

		public abstract void StoreProperties();

		public virtual void EnableCredentialsFields(bool includeServerField)
		{
		}

		public virtual void DisableCredentialsFields(bool includeServerField)
		{
		}

		/// <summary>
		/// Each call replaces MeasurementsTree with a fresh parse of the session MeasurementsXML,
		/// so tree edits not yet saved with SaveMonitorData are lost. Callers take the result once,
		/// edit it, and then save. Returns null when no monitor is being edited.
		/// </summary>
		protected GeneralMonitorProperties GetMonitorProperties()
		{
			if (_monitorProperties == null)
				CreateMonitorProperties();
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				_monitorProperties.MeasurementsTree = XElement.Parse(MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MeasurementsXML);

				return _monitorProperties;
			}
			return null;
		}

		protected virtual void CreateMonitorProperties()
		{
			_monitorProperties = new GeneralMonitorProperties();
		}

		protected string GetPasswordMask(int length)
		{
			return new string(' ', length);
		}

		/// <summary>
		/// Example: "   " gives true because trimming leaves "". "a  " gives false. "" or null also
		/// gives false, so an empty box counts as a real entry rather than the mask.
		/// </summary>
		protected bool IsPasswordMask(string value)
		{
			return !String.IsNullOrEmpty(value) && String.IsNullOrEmpty(value.Trim(PASSWORD_MASK_CHAR));
		}

		protected bool IsAddingMode
		{
			get
			{
				// The comparison ignores case. A missing action parameter compares as unequal, so
				// the control is then in neither add nor update mode.
				return String.Compare(Request["action"], "add", true) == 0;
			}
		}

		protected bool IsUpdateMode
		{
			get
			{
				return String.Compare(Request["action"], "update", true) == 0;
			}
		}

		/// <summary>
		/// With no monitor info in session, this falls back to the "RunId" session parameter.
		/// Convert.ToInt32 turns a null value into 0, which reads as not running.
		/// </summary>
		protected bool IsRuntimeMode
		{
			get
			{
				if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null)
				{
					return MonitorProfileSessionStorage.GetMonitorInfo(Session).RunID > 0;
				}
				else
				{
					return Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId")) > 0;
				}
			}
		}

		/// <summary>
		/// Acts only in add or update mode. An empty username or password leaves the stored value
		/// alone, so a blank field never clears a credential.
		/// </summary>
		protected void SaveCredentials(string username, string password)
		{
			if ((IsAddingMode || IsUpdateMode) &&
				MonitorProfileSessionStorage.GetMonitorInfo(Session) != null &&
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				if (!string.IsNullOrEmpty(username))
				{
					MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName = username;
				}
				if (!string.IsNullOrEmpty(password))
				{
					MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password = password;
				}
			}
		}

		/// <summary>
		/// Uses the same empty-skipping rule as SaveCredentials, but without the mode check, and it
		/// also covers the server name.
		/// </summary>
		protected void SaveEditMonitorParams(string serverName, string username, string password)
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null &&
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				if (!string.IsNullOrEmpty(serverName))
				{
					MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = serverName;
				}
				if (!string.IsNullOrEmpty(username))
				{
					MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName = username;
				}
				if (!string.IsNullOrEmpty(password))
				{
					MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password = password;
				}
			}
		}

		/// <summary>
		/// This wrapper and the ones below go through GetMonitorProperties, so each one reparses
		/// the session XML before acting on the tree.
		/// </summary>
		protected bool LoadMonitorData(bool isCreate)
		{
			return GetMonitorProperties().LoadMonitorData(isCreate);
		}

		protected bool LoadMonitorData()
		{
			return LoadMonitorData(false);
		}

		protected bool LoadCounterNode(bool isCreate)
		{
			return GetMonitorProperties().LoadCounterNode(isCreate);
		}

		protected bool LoadCounterNode()
		{
			return LoadCounterNode(false);
		}

		/// <summary>
		/// Writes the current tree back as unformatted XML. This is the step that makes edits from
		/// the Set and Remove wrappers persist in the session monitor.
		/// </summary>
		public void SaveMonitorData()
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MeasurementsXML = MonitorHelper.GetUnformattedXmlString(_monitorProperties.MeasurementsTree);
			}
		}

		protected bool SetMonitorDataProperty(string propName, string propValue)
		{
			return GetMonitorProperties().SetMonitorDataProperty(propName, propValue);
		}

		protected bool SetCounterNodeProperty(string propName, string propValue, string propId)
		{
			return GetMonitorProperties().SetCounterNodeProperty(propName, propValue, propId);
		}

		protected bool SetCounterNodeAttribute(string attributeName, string attributeValue)
		{
			return GetMonitorProperties().SetCounterNodeAttribute(attributeName, attributeValue);
		}

		protected bool RemoveMonitorDataProperty(string propName)
		{
			return GetMonitorProperties().RemoveMonitorDataProperty(propName);
		}

		protected static string GetNodePropertyValue(XElement node, string propName)
		{
			return MonitorHelper.GetNodePropertyValue(node, propName);
		}

		protected string GetMonitorDataProperty(string propName)
		{
			return GetMonitorProperties().GetMonitorDataProperty(propName);
		}

		protected string GetCounterProperty(string propName)
		{
			return GetMonitorProperties().GetCounterProperty(propName);
		}

		public static string GetDestinationFromMeasurementsXml(string measurementsXML)
		{
			return MonitorHelper.GetDestinationFromMeasurementsXml(measurementsXML);
		}

		public static string GetDestinationFromMeasurementsXml(string measurementsXML, string counterId)
		{
			return MonitorHelper.GetDestinationFromMeasurementsXml(measurementsXML, counterId);
		}
	}
}
