using System;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Properties;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	/// <summary>
	/// The alert window: shows the title and message of the resource named by the MessageKey query
	/// value (the key and "key_Title"), else the ones kept in the session, which it then clears.
	/// </summary>
	public partial class AlertWin : PageBase
	{
		protected Label lblTitle;
		protected Label lblMessage;

		protected void Page_Load(object sender, EventArgs e)
		{
			string messageKey = Request.QueryString["MessageKey"];
			string title, message;
			if (!string.IsNullOrEmpty(messageKey))
			{
				title = Resources.ResourceManager.GetString(messageKey + "_Title", Resources.Culture);
				message = Resources.ResourceManager.GetString(messageKey, Resources.Culture);
			}
			else
			{
				title = AlertWinSessionStorage.GetAlertTitle(Session);
				message = AlertWinSessionStorage.GetAlertMsg(Session);
				AlertWinSessionStorage.ClearSessionParams(Session);
			}
			Title = title;
			lblTitle.Text = HttpUtility.HtmlEncode(title);
			lblMessage.Text = HttpUtility.HtmlEncode(message);
		}
	}
}
