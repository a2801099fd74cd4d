/*
 * Configures a Telerik file explorer to view, upload and delete under the application root, and
 * points it at ProjectWallDocsProvider as its content provider. The provider is named by its
 * assembly-qualified type name. This runs on every page load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.ContentProvider;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Activation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class ProjectWallDocuments : iPCViewControl
    {
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected Telerik.Web.UI.RadFileExplorer FileExplorer1;

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            string[] viewPaths = { "~/" };

            FileExplorer1.Configuration.ViewPaths = viewPaths;
            FileExplorer1.Configuration.UploadPaths = viewPaths;
            FileExplorer1.Configuration.DeletePaths = viewPaths;

            FileExplorer1.Configuration.ContentProviderTypeName = typeof(ProjectWallDocsProvider).AssemblyQualifiedName;
        }
        #endregion
    }
}
