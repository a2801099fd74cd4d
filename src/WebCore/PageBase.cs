using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Web.UI.Core
{
	/// <summary>
	/// Base class of the site's pages: local-resource translation, the signed-in context, the
	/// session-origin check switches and the session keep-alive.
	/// </summary>
	public partial class PageBase : Page
	{
		private bool _isSecuredPage = true;

		/// <summary>When true (the default) the master page ties postbacks to the session that served the page.</summary>
		public bool IsSecuredPage
		{
			get { return _isSecuredPage; }
			set { _isSecuredPage = value; }
		}

		/// <summary>Pages that are posted from other pages skip the view-state hash comparison.</summary>
		public virtual bool IgnoreXSRFPostBackCheck { get; set; }

		public MasterBase CurrentMaster
		{
			get { return Master as MasterBase; }
		}

		public AppContext ApplicationContext
		{
			get { return AppContext.Current; }
		}

		public string CurrentDomainName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.Domain; }
		}

		public string CurrentProjectName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.Project; }
		}

		/// <summary>True when the user signed in through this site's own login page.</summary>
		public bool IsLoginToiPC
		{
			get { return Session != null && Session["LoginClient"] != null && Session["LoginClient"].ToString() == "iPC"; }
		}

		/// <summary>True when the page was opened from the test-management client (query "fromQC=Y").</summary>
		public bool IsCalledFromQC
		{
			get { return string.Equals(Request.QueryString["fromQC"], "Y", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>Asks the master page to embed the keep-alive frame (General/Defibrillator.aspx).</summary>
		public void EnableSessionKeepAlive()
		{
			Context.Items[MasterBase.SessionKeepAliveKey] = true;
		}

		/// <summary>
		/// A page that has turned its response into a file renders no markup into it: under Mono,
		/// Response.End inside a try does not stop the page, as it does under IIS.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (Response.ContentType == "text/html")
			{
				base.Render(writer);
			}
		}

		public string Translate(string key)
		{
			return Translate(this, key);
		}

		public string Translate(string key, params object[] args)
		{
			var text = Translate(key);
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		/// <summary>The control's App_LocalResources text for the key, or the key itself when there is none.</summary>
		internal static string Translate(TemplateControl control, string key)
		{
			object text = null;
			try
			{
				text = HttpContext.GetLocalResourceObject(VirtualPathUtility.ToAbsolute(control.AppRelativeVirtualPath), key);
			}
			catch (Exception)
			{
			}
			return text as string ?? key;
		}
	}
}
