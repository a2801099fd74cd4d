/*
 * Renders the selected settings tab by loading a JSON view control into a placeholder and emitting
 * a client script. The script carries the tab's dyna content, the other entries parsed from a
 * per-tab XML file as JSON, and a read-only flag. All tab data comes from the hosting RTSettings
 * page. The control and the script are built during pre-render, so each request recreates them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.Projects;
using System.IO;
using IXVEVO.PC.Common.Configuration;
using System.Web.Services;
using IXVEVO.LR.RTSWebUtility;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public class RTSettingsTabDataInfo : UserControlBase
    {
        protected Label lblTitle;
        protected PlaceHolder PlaceHolder1;

        /// <summary>
        /// Page_Load event
        /// </summary>        
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            // View state is off and the placeholder is cleared because the child is rebuilt on
            // every pre-render, so no child or state from an earlier render carries over.
            PlaceHolder1.EnableViewState = false;
            PlaceHolder1.Controls.Clear();
            System.Web.UI.Control c = GetRTSControl();
            // The ID is the selected tab value with spaces removed, e.g. "Network Map" becomes
            // "NetworkMap", so each tab gets its own control ID.
            c.ID = (Page as RTSettings).SelectedTabValue.Replace(" ","");
            PlaceHolder1.Controls.Add(c);
            base.OnPreRender(e); 
        }

        private IXVEVO.PC.RTS.Controls.BaseRTSControl SelectedTab
        {
            get { return (Page as RTSettings).SelectedTab; }
        }
        private System.Web.UI.Control GetRTSControl()
        {

            lblTitle.Text = SelectedTab.Label;
            System.Web.UI.Control c = this.LoadControl("RTSJsonView.ascx");
            string dynaContent = SelectedTab.Dyna;
            (c as RTSJsonView).LocalDynaPath = SelectedTab.HtmlFile;

            // The path is the dat directory plus the tab label without spaces, e.g. label
            // "Topology View" gives TopologyView.xml in that directory.
            string dynaXmlPath = string.Format(@"{0}{1}.xml", LocalInstallation.GetDatDirectoryPath(), SelectedTab.Label.Replace(" ",""));
            #region Parsing DynaXml

            string updatedDynaXmlContent = "{}";

            try
            {
                // The file is written only when it is absent, so an existing file is kept even if
                // the tab's Dyna content now differs.
                if (!File.Exists(dynaXmlPath))
                {
                    File.WriteAllText(dynaXmlPath, dynaContent);
                }
                Dictionary<string, Dictionary<string, string>> subTemplateData = DynaXmlParser.GetDynaXmlContent(dynaXmlPath);

                string xmlFilename = Path.GetFileName(dynaXmlPath);
                string elementName = "content";
                // The parsed data is keyed by file name, and this tab's own entry must exist and
                // hold a "content" element; otherwise the lookup throws and the JSON stays "{}".
                Dictionary<string, string> data = subTemplateData[xmlFilename];
                string elementContent = data[elementName];

                // Dropping this tab's own entry leaves only the other entries to be serialised for
                // the client.
                subTemplateData.Remove(xmlFilename);
                updatedDynaXmlContent = JsonFormatter.FormatData(subTemplateData);
            }
            catch (Exception)
            {
                //  Do nothing.
            }

            #endregion

            // Encoded so the content can sit inside the single-quoted JavaScript literal below.
            dynaContent = HttpUtility.JavaScriptStringEncode(dynaContent);

            string script = string.Format("window.top.IsPCClient = true; DynaXmlContent = '{0}'; window.top.AdditionalDynaInJson = {1}; {2}", dynaContent, updatedDynaXmlContent.ToString(), ReadonlyUI);
            // A new GUID key on each call means every call registers its own script block and none
            // is merged as a duplicate.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            return c;
        }

        private string ReadonlyUI
        {
            get
            {
                // Any one of the three page states makes the client UI read-only; otherwise no
                // script text is added.
                if ((Page as RTSettings).IsReadOnly || 
                    (Page as RTSettings).IsRunningGroup ||
                    (Page as RTSettings).IsVersionAndCheckedIn)
                {
                    return "window.top.IsReadonlyUI = true;";

                }
                return string.Empty;
            }
        }
    }
}
