/*
 * Drives a page where the user picks a test-plan folder and uploads zipped scripts into it, then
 * gathers the upload settings from the page's controls. OnInit builds the folder combo tree before
 * any load runs, and Page_Load then sets up the upload control, preselects a folder from the
 * request on first load, and locks or hides controls by project mode, versioning support, dialog
 * context and limited-project state. InitScriptUploaderSettings combines the selected folder, the
 * per-session temp path, the checkbox and radio states and an SSO token. UsrFile saves a posted
 * zip into the session folder, extracts it and returns the first .usr file found.
 */
using Newtonsoft.Json;
using System.Web.Services;
using IXVEVO.PC.ScriptUploader.Model;
using IXVEVO.PC.Security.SSO;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.Common.Utils;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using Telerik.Web.UI;
using IXVEVO.PC.BL;
using IXVEVO.PC.FileUtils;


namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public partial class UploadScripts : PageBase
    {
        /// <summary>
        /// One static logger is shared by every page instance and traces entry and exit of
        /// UpdateTreeSelection.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(UploadScripts));

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The tree is created in OnInit so it is already in the control tree when view state
            // and posted data load, which lets its selection survive postbacks; Page_Load and the
            // properties below read TestPlanTree set here.
            InitTestFolderTree();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(this, "UploadScripts.css", ResolveUrl("~/Scripts/UploadScripts.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "UploadScripts.aspx.js", ResolveUrl("~/Scripts/UploadScripts.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "DialogWindowOperations.js", this.ResolveUrl("~/JS/DialogWindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Default);
            CurrentMaster.Body.Attributes["style"] = "margin:0px; overflow-y:auto;padding-bottom: 50px;";
            // Reading RadAsynchTempFolder creates that directory if it is missing, so the upload
            // control always gets an existing folder.
            AsyncScriptUploadControl.TemporaryFolder = RadAsynchTempFolder;
            
            // This runs only on the first request, because on a postback the tree keeps the user's
            // own selection.
            if(!IsPostBack)
                UpdateTreeSelection();

            TestPlanTree.TreeView.OnClientNodeClicked = "UploadFolderSelected";
            checkBoxbVersion.SetCheckBoxLabel(Translate("cbVersionResource1.Text"));
            

            // When the project mode is not exactly "User Defined", both upload-method radios are
            // locked with run-time checked, so RunTimeOnly then reads true.
            if (!IsUserDefinedMode)
            {
                radioButtonRunTime.Disabled = true;
                radioButtonUploadAll.Disabled = true;
                radioButtonRunTime.Checked = true;
            }

            if (!IsTestSupportsVersioning())
            {
                checkBoxbVersion.DisableCheckBox();
            }


            // Exactly one of the two areas is hidden: the dialog header when not called from QC,
            // otherwise the actions pane.
            if (!IsCalledFromQC)
                divDialogHeader.Attributes.Add("class", "divHidden");
            else
                divActionsPane.Attributes.Add("class", "divHidden");
            // In a limited project the notice panel is shown and the submit button is disabled.
            if (LimitedProjectsUtility.IsLimitedProject())
            {
                IsLimitedProjectPanel.Visible = true;
                ctl00_PageContent_SubmitButton.Enabled = false;
            }


            // The token is refreshed on every load and written into the page as the script
            // variable _data_ref; the new GUID key means the block is never skipped as already
            // registered.
            TypedSession.RefreshXSFRRandom();
            string XSFR_Random = TypedSession.XSFRRandom;

            string script = string.Format("var _data_ref='{0}';", XSFR_Random);
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), script.ToString(), true);
        }

        private bool IsTestSupportsVersioning()
        {
            var metadataBL = BLRegistry.Resolve<IXVEVO.PC.BL.Metadata.IMetadataBL>();
            var caps = metadataBL.GetCapabilities("test");
            // True only when the "test" entity supports VC and versioning is also enabled.
            return (caps.SupportsVC && BL.Versions.VcHelper.IsVersioningEnabled());
        }


        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            // This runs after all events, so the combo's text matches the node chosen in Page_Load
            // or restored from postback.
            if((object) TestPlanTree.SelectedNode() != null)
            {
                TestPlanTree.ComboSelectedText = TestPlanTree.SelectedNode().FullPath;                
            }
        }

        protected bool IsUserDefinedMode
        {
            get
            {
                // The current project is fetched on every read and compared as an exact string.
                return BLRegistry.Resolve<BL.Projects.IProjectBL>().GetCurrent().VugenWorkingMode == "User Defined";
            }
        }

        private CombTree TestPlanTree { get; set; }

        private void InitTestFolderTree()
        {
            var testSubjectTreePanel = new RadAjaxPanel()
            {
                LoadingPanelID = "RadAjaxLoadingPanel1",
                ID = "RadAjaxPanel1"
            };
            TestPlanTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (TestPlanTree != null)
            {
                TestPlanTree.ID = "TestPlanTree";
                // The client tree loads its nodes lazily by calling the GetTestNodes page method
                // on this page.
                TestPlanTree.TreeWebMethod = "GetTestNodes";
                TestPlanTree.TreeWebPath = "UploadScripts.aspx";
                TestPlanTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestPlanTreeBL, IXVEVO.PC.BL";
                TestPlanTree.Entity = "IXVEVO.PC.BL.TestFolders.ITestFolder, IXVEVO.PC.BL";
                TestPlanTree.EntityBL = "IXVEVO.PC.BL.TestFolders.ITestFolderBL, IXVEVO.PC.BL";
                // Only folders are listed and a folder itself can be picked, since the upload
                // target is a folder.
                TestPlanTree.AllowFolderSelection = true;
                TestPlanTree.RootId = 2;
                TestPlanTree.FoldersOnly = true;
                TestPlanTree.ComboZIndex = 2000;
                TestPlanTree.ShowContextMenu = true;
                TestPlanTree.Width = Unit.Pixel(532);
                testSubjectTreePanel.Controls.Add(TestPlanTree);
                // If the loaded control is not a CombTree, the cast yields null and nothing is
                // added to the placeholder.
                placeHolderTestPlan.Controls.Add(testSubjectTreePanel);
            }
        }

        private void UpdateTreeSelection()
        {
            _logger.Entry("UpdateTreeSelection");
            // Request["folderId"] can come from the query string or the form; a value that is not
            // numeric makes Convert.ToInt32 throw.
            var folderIdStr = Request["folderId"];

            if (!string.IsNullOrEmpty(folderIdStr))
            {                
                var fullPath = BLRegistry.Resolve<BL.TestFolders.ITestFolderBL>().GetFullPath(Convert.ToInt32(folderIdStr)).Data;

                if (!string.IsNullOrEmpty(fullPath))
                {
                    // The full path from the folder service is split on backslashes to find and
                    // select the node.
                    TestPlanTree.SelectNodeByFullpath<BL.Tree.ITestPlanTreeBL>(fullPath, '\\');
                }                
            }
            _logger.Exit("UpdateTreeSelection");
        }


        [WebMethod]
        public static System.Collections.Generic.IEnumerable<RadTreeNodeData> GetTestNodes(RadTreeNodeData node)
        {
            // A static page method, so the client tree can call it without a page instance or view
            // state.
            return EntityTreeControl.GetNodes(node, typeof(BL.Tree.ITestPlanTreeBL).AssemblyQualifiedName, true);
        }

       
        /// <summary>
        /// Walks subdirectories recursively and sets each of their files to Normal; files directly
        /// inside sDir are not touched, and the first exception is written to the console and ends
        /// the walk.
        /// </summary>
        private void RemoveReadOnlyAttribute(string sDir)
        {
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    foreach (string f in Directory.GetFiles(d))
                    {
                        File.SetAttributes(f, FileAttributes.Normal);
                    }
                    RemoveReadOnlyAttribute(d);
                }
            }
            catch (System.Exception excpt)
            {
                System.Console.WriteLine(excpt.Message);
            }
        }
        
        protected ScriptUploaderSettings InitScriptUploaderSettings()
        {
            ScriptUploaderSettings settings = new ScriptUploaderSettings
                                                  {
                                                      QcURL = ApplicationContext.UriPrefix,
                                                      Domain = ApplicationContext.Domain,
                                                      Project = ApplicationContext.Project,
                                                      UploadFolderName = FolderName,
                                                      KeepCheckedOut = checkBoxbVersion.GetCheckBoxState(),
                                                      SourceFolderName = SourceFolderName,
                                                      ConnectUsingSSO = true
                                                  };
            // A fresh token is made for the current user each time settings are built and sent
            // with the cookie-style prefix shown.
            var sso = SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.PCSUserSite, ApplicationContext.UserName);
            settings.SSO = "LWMDSSO_NRM=" + sso;
            settings.TestExistOption = ScriptExistUploadOption;
            return settings;
        }

        private string FolderName
        {
            get
            {
                if ((object)TestPlanTree.SelectedNode() != null)
                {
                    // For example, "Subject/Scripts" becomes "Subject\Scripts"; with no selection
                    // the fallback "NewFolder" is used.
                    return TestPlanTree.SelectedNode().FullPath.Replace("/", @"\");
                }
                return @"NewFolder";
            }
        }

        private string SourceFolderName
        {
            get
            {
                return GetSessionLocalPath;
            }
        }

        private string UsrFile(UploadedFile zipPostedFile)
        {
            FileInfo fileInfo = new FileInfo(zipPostedFile.FileName);
            string fileName = fileInfo.Name;
            // Only the name part of the posted file is kept, so "C:\x\demo.zip" is saved as
            // demo.zip in the session folder.
            string filePath = String.Format("{0}\\{1}", SourceFolderName, fileName);
            // The extraction folder takes the first three characters of a random file name, so two
            // uploads can land in the same folder name.
            string tempFolderName = String.Format("{0}\\{1}", SourceFolderName, Path.GetRandomFileName().Substring(0, 3)); //Creating alias in TEMP dir (3 length patch)
            if (Directory.Exists(tempFolderName)) // Prevent "The file already exists" from UnZipDirectory function.
            {
                // An earlier folder with the same name is removed with its contents so extraction
                // starts empty.
                Directory.Delete(tempFolderName, true);
            }
            Directory.CreateDirectory(tempFolderName);
            // An existing zip of the same name in the session folder is replaced by the newly
            // posted file.
            if (File.Exists(filePath))
                File.Delete(filePath);
            zipPostedFile.SaveAs(filePath);
            var objZipHelper = new ZipHelper();
            objZipHelper.UnZipDirectory(filePath, tempFolderName);

            var di = new DirectoryInfo(tempFolderName);
            // The whole extracted tree is searched and the first .usr match is returned; with no
            // match the method returns null.
            var fi = di.GetFiles(@"*.usr", SearchOption.AllDirectories).FirstOrDefault();
            if (fi != null)
            {
                return string.Format(fi.FullName);
            }
            return null;
        }

        private string GetSessionLocalPath
        {
            get
            {
                string sessionId = TypedSession.ExternalSessionID;
                        // The result ends with a backslash:
                        // <root>\orchidtmp\InternalTempFiles\<sessionId>\, so each session gets
                        // its own folder.
                        return string.Format(@"{0}\{1}{2}\", GetAppPath(), @"orchidtmp\InternalTempFiles\", sessionId);
            }
        }

        private string RadAsynchTempFolder
        {
            get
            {
                string radAsynchTempFolder = string.Format(@"{0}\{1}", GetAppPath(), @"orchidtmp\InternalTempFiles\AsynchRadTempFolder");
                if (!Directory.Exists(radAsynchTempFolder))
                {
                    // The folder is shared by all sessions and is created on first access.
                    Directory.CreateDirectory(radAsynchTempFolder);
                }
                return radAsynchTempFolder;
            }
        }


        internal static string GetAppPath()
        {
            return IXVEVO.PC.Common.Configuration.LocalInstallation.GetRootDirectoryPath();
        }
        
        private bool RunTimeOnly
        {
            get
            {
                // True only when the run-time radio is checked, which the non-user-defined mode
                // forces.
                if (radioButtonRunTime.Checked)
                    return true;
                return false;
            }
        }


        private ScriptUploaderSettings.TestExistUploadOption ScriptExistUploadOption
        {
            get
            {
                if (radioButtonsOverwrite.Checked)
                {
                    // Overwrite needs both the checked radio and its value matching the translated
                    // resource; a mismatch falls through to Skip.
                    if (Translate("ListItemResource2.Value").Equals(radioButtonsOverwrite.Value)) return ScriptUploaderSettings.TestExistUploadOption.Overwrite;
                }
                else if (radioButtonsRename.Checked)
                {
                    // This branch runs only when Rename is checked, and then tests its value.
                    if (Translate("ListItemResource1.Value").Equals(radioButtonsRename.Value)) return ScriptUploaderSettings.TestExistUploadOption.Rename;
                }
                // Skip is also the result when neither radio is checked.
                return ScriptUploaderSettings.TestExistUploadOption.Skip;

            }
        }

    }
}
