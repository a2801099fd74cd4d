/*
 * Fills the build label from the running assembly's file: its product version and last write time,
 * plus the localized "Build" text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Microsoft.VisualBasic.FileIO;
using Mercury.PC.Util;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class About : PageBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            string filePath = Assembly.GetExecutingAssembly().Location;
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
            FileInfo fileInfo = new FileInfo(filePath);
            // The label starts with a comma and then gives the resource text, the version and,
            // after another comma, the file's last write time.
            lblBuild.Text = String.Format(", {1} {0}, {2}", fileVersionInfo.ProductVersion, (String)this.GetLocalResourceObject("Build"), fileInfo.LastWriteTime);            
        }
    }
}
