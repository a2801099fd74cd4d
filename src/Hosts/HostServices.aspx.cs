/*
 * Shows the services of one host in a grid paged four rows at a time. GetListDataSource reads the
 * configured user and password from the general settings and decrypts the password. It then splits
 * the account into a domain and a user name, and passes all three, with HostName, to a management
 * proxy. SetErrorText replaces the grid with an error table when a failure is reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Threading;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.Registry;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.Common.Security;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public partial class HostServices : HostGridView
    {
        private const string SERVICES_NOT_AVAILABLE = "ServicesNotAvalable";
        private const string HOST_SERVICES = "HostServicesTitle";

        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(HostInstallations));
        #region Page Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);

            Title = string.Format("{0} ({1})", GetLocalResourceObject(HOST_SERVICES).ToString(), HostName);
            usedService = "Performance Center Load Testing";
            // Hidden on every load. It is shown only if SetErrorText runs later in the same
            // request.
            ServerErrorPage.Visible = false;
            Style style = new Style();
            style.Height = Unit.Percentage(100);
            Header.StyleSheet.CreateStyleRule(style, null, "html");
            Header.StyleSheet.CreateStyleRule(style, null, "body");

            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;

            gridView.PageSize = 4;

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
        }

        #endregion Page Event Handlers

        #region private methods

        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }
        /// <summary>
        /// looks in Container for HostManagement object in 
        /// HostManagementServices.xml container
        /// then calls GetServices with the configuration domain, user and password
        /// </summary>
        /// <returns></returns>
        protected override object GetListDataSource()
        {
            // initialize HostManagement object
            using (ILTOPManagementProxy proxy = GlobalRegistry.Containers["Name=HostManagement;File=HostManagementServices.xml;Type=1"].Resolve<ILTOPManagementProxy>())
            {

                string configDomain;
                string configUser;
                string configPass;
                // The out values come back in user, password, domain order. GetServices takes them
                // in domain, user, password order.
                GetConfigurationUserData(out configUser, out configPass, out configDomain);
                proxy.HostName = HostName;
                return proxy.GetServices(configDomain, configUser, configPass);
            }
        }

        /// <summary>
        /// A missing CONFIG_USERNAME or CONFIG_PASSWORD setting becomes an empty string. A null or
        /// empty password is passed on as empty rather than decrypted.
        /// </summary>
        private static void GetConfigurationUserData(out string configurationUser,out string configurationPass, out string configurationDomain)
        {
            //Get decrypted configuration password
            Cryptography _crypt = new Cryptography();
            IDictionary<string, IGeneralSetting> genSettingResources = RTSGeneralSettings.GetGeneralSettingsResources();

            string configUser = genSettingResources.ContainsKey("CONFIG_USERNAME") ? genSettingResources["CONFIG_USERNAME"].Value : string.Empty;
            string configPass = genSettingResources.ContainsKey("CONFIG_PASSWORD") ? genSettingResources["CONFIG_PASSWORD"].Value : string.Empty;

            configurationPass = (configPass == null || configPass.Equals(string.Empty)) ? string.Empty : _crypt.DecryptData(configPass);

            // Domain and user are both taken from the one setting, so "DOM\svc" yields domain
            // "DOM" and user "svc". An empty setting yields the machine name as the domain and an
            // empty user name.
            configurationDomain = GetParentDomain(configUser);
            configurationUser = GetAccountName(configUser);
        }

        /// <summary>
        /// Returns the text before the first backslash or, if there is no backslash, before the
        /// first slash. With no separator, or one only at position 0, the local machine name is
        /// returned: "DOM/svc" gives "DOM", while "\svc" gives the machine name.
        /// </summary>
        private static string GetParentDomain(string account)
        {
            string result = Environment.MachineName;
            int index = account.IndexOf("\\");
            if (index > 0)
            {
                result = account.Substring(0, index);
            }
            else
            {
                index = account.IndexOf("/");
                if (index > 0)
                {
                    result = account.Substring(0, index);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the separator the same way as GetParentDomain and returns the text after it, or
        /// the whole account if none is found. A backslash wins over an earlier slash, so "a/b\c"
        /// gives "c", with "a/b" as the domain.
        /// </summary>
        private static string GetAccountName(string account)
        {
            string result = account;
            int index = account.IndexOf("\\");
            if (index > 0)
            {
                result = account.Substring(index + 1);
            }
            else
            {
                index = account.IndexOf("/");
                if (index > 0)
                {
                    result = account.Substring(index + 1);
                }
            }
            return result;
        }

        #endregion private methods

        #region Event Handlers

          protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
         {
             string commandName = (e.Item as RadToolBarButton).CommandName;
             // Only the "Refresh" command is handled here. Other toolbar commands are ignored.
             if (commandName == "Refresh")
             {
                 DoRefresh();
             }
         }

          protected override void SetErrorText(string error)
          {
              // The error table is shown and the grid hidden, so only one of them is ever visible.
              ServerErrorPage.Visible = true;
              gridView.Visible = false; // hide grid view
              lblError.Text = error; // show error 
              lblErrorTitle.Text = GetLocalResourceObject(SERVICES_NOT_AVAILABLE).ToString();
          }

         #endregion Event Handlers
   }
}
