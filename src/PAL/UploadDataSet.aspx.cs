/*
 * Uploads data set packages into a folder picked in a tree. OnInit creates the tree control so it
 * exists before postback data is processed. Page_Load preselects a node from query values, and
 * OnPreRender and OnPreRenderComplete sync the application picker and combo text with the current
 * state. On submit, each uploaded file goes through SaveDataSet, which checks for a duplicate
 * name, validates the package, stores it in a per-session temporary folder and adds it through the
 * presenter. The returned report drives both the message built into lblNote and the progress
 * context shown to the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.Common;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Common.Model;
using IXVEVO.PC.PAL.Model;

using IXVEVO.PC.ScriptUploader.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.PAL.Model.Data;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	public partial class UploadDataSet : iPCPersistPage
	{
	    protected override void OnInit(EventArgs e)
		{
		    base.OnInit(e);
		    // The tree is loaded dynamically, so it is built during init to take part in view
		    // state loading and postback handling like a declared control.
		    InitTestFolderTree();
		}

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The checkbox starts checked only on first load; on postbacks its posted state is
                // kept.
                cbTakeNameFromPackage.SetCheckBoxLabel(Translate("cbTakeNameFromPackageResource1.Text"));
                cbTakeNameFromPackage.SetCheckBoxState(true);
                cbTakeNameFromPackage.SetAutoPostBack(true);               
            }
          PageHeaderManager.RegisterJavascriptInclude(this, "UploadDataSet.aspx.js", ResolveUrl("~/PALDataSet/UploadDataSet.aspx.js"));
          PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
          PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
					PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
          TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));
          TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl));
          TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Telerik);
          TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Telerik);
          
            CurrentMaster.Body.Attributes["style"] = "margin:0px;";
            // A selectedFolder query value must be an integer id; int.Parse throws on anything
            // else.
            if (!IsPostBack && Request["selectedFolder"] != null)
            {
                var fullNodePath = Presenter.GetPALDataSetPresenter().GetFullPath(int.Parse(Request["selectedFolder"]));
              PALTree.SelectNodeByFullpath<IPALDataSetTreeBL>(fullNodePath, '|');
            }
            if (!IsPostBack && Request["getNodeByPresenter"] != null)
            {
              var selectedTestId = Presenter.GetPALDataSetPresenter().SelectedDataSetId;
                // A missing or non-positive id falls back to 1000, the same value used as the
                // tree's RootId.
                if (selectedTestId <= 0)
                {
                    selectedTestId = 1000;
                }
                    var fullNodePath = Presenter.GetPALDataSetPresenter().GetFullPath(selectedTestId);
                PALTree.SelectNodeByFullpath<IPALDataSetTreeBL>(fullNodePath, '|');

            }
            // Node clicks are handled by the client function UploadFolderSelected from the
            // included script.
            PALTree.TreeView.OnClientNodeClicked = "UploadFolderSelected";
            SetInputSize();   
               
        }
      

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateApplicationNameState();
        }

	    protected override void OnPreRenderComplete(EventArgs e)
	    {
            base.OnPreRenderComplete(e);
            // Runs after all events, so the combo text shows the final selected node's full path.
            if (PALTree.SelectedNode() != null)
            {
                PALTree.ComboSelectedText = PALTree.SelectedNode().FullPath;
            }
	    }
        private void SetInputSize()
        {
            int inputSize;
            // The input size is applied only when the translated resource parses as an integer;
            // otherwise the control keeps its own default.
            if (int.TryParse(Translate("RadUploadInputSize"), out inputSize))
            {
                RadUpload1.InputSize = inputSize;
            }
        }
        private void UpdateApplicationNameState()
        {
            var checkBoxState = cbTakeNameFromPackage.GetCheckBoxState();
            // When the name comes from the package, the application picker and its required
            // validator are both turned off, so no application is demanded.
            RadComboBoxApplication.Enabled = !checkBoxState;
            applicationValidator.Enabled = !checkBoxState;
        }

        private ManageLoadTest.Controls.CombTree PALTree { get; set; }        
        

        private void InitTestFolderTree()
        {
            var ajaxPanel = new RadAjaxPanel
            {
                LoadingPanelID = "RadAjaxLoadingPanel1", ID = "RadAjaxPanel1"
            };
           // The result is null if the loaded control is not a CombTree, and then no tree is added
           // to the page.
           PALTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as  ManageLoadTest.Controls.CombTree;
            if (PALTree != null)
            {
                PALTree.ID = "PALTree";
                // The client tree calls back to the GetTestNodes web method on this page to load
                // nodes on demand.
                PALTree.TreeWebMethod = "GetTestNodes";
                PALTree.TreeWebPath = "UploadDataSet.aspx";
                PALTree.EntityTreeBL = typeof(IPALDataSetTreeBL).AssemblyQualifiedName;
              PALTree.AllowFolderSelection = true;
              PALTree.RootId = 1000;
              PALTree.FoldersOnly = true;

                PALTree.Width = Unit.Percentage(100);
                ajaxPanel.Controls.Add(PALTree);
                placeHolderTestPlan.Controls.Add(ajaxPanel);
            }
        }

        /// <summary>
        /// Static page method reached by the tree's client script; it delegates node lookup to
        /// EntityTreeControl for the data set tree type.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestNodes(RadTreeNodeData node)
        {
          return EntityTreeControl.GetNodes(node, typeof (IPALDataSetTreeBL).AssemblyQualifiedName, true);
        }
      
        

        protected void SubmitButton_Click(object sender, EventArgs e)
        {
            var msgBuilder = new StringBuilder();
            lblNote.Text = string.Empty;
           // If any file has a disallowed extension, none of the files are saved. The message
           // instead lists the allowed extensions and each rejected file name, HTML-encoded.
           if (RadUpload1.InvalidFiles.Count > 0)     
                {
                      var invalidFilesMsg = string.Format("<font style='color:red;'>{0}</font> <br /> ", Translate("Someofyour"));
                      var allowedFileExt = string.Format("{0} " + string.Join(",", RadUpload1.AllowedFileExtensions) + "<br/>", Translate("Allowedfileextensions"));
                      msgBuilder.Append(invalidFilesMsg);
                      msgBuilder.Append(allowedFileExt);
                      foreach (UploadedFile file in RadUpload1.InvalidFiles)
                      {
                          var failedFile = Translate("Filename") + " " + HttpUtility.HtmlEncode(file.GetName()) + "<br />";
                          msgBuilder.Append(failedFile);
                      }
                      
                }
           else
           {
            // The primary progress bar tracks the current file and the secondary one tracks files
            // done; for example, after file 2 of 3, SecondaryPercent is 100*2/3 = 66.
            var total = RadUpload1.UploadedFiles.Count;
            var currentFileIndex = 1;
            long sumSize=0;
            var context = RadProgressContext.Current;
            context.PrimaryPercent = 0;
            context.PrimaryValue = String.Format("{0}KB", 0);
            context.SecondaryTotal = total;
            context.SecondaryPercent = 0;
            context.SecondaryValue = 0;
            foreach (UploadedFile file in RadUpload1.UploadedFiles)
            {
              var name = file.GetName();
              // Integer division rounds down, so a 1500-byte file counts as 1 KB.
              var size = file.ContentLength / 1024;
              sumSize += size;
              context.CurrentOperationText = name;
              context.PrimaryPercent = 0;
              context.PrimaryValue = String.Format("{0}KB", size);
              context.PrimaryTotal = String.Format("{0}KB", sumSize);
                    var report=SaveDataSet(file);
                      // Used only for messages. It defaults to "NewFolder" when no node is
                      // selected, and slashes in the tree path become backslashes.
                      var selectedFolder = "NewFolder";
                      if (PALTree.SelectedNode() != null)
                      {
                          selectedFolder = PALTree.SelectedNode().FullPath.Replace("/", "\\");
                      }
                      // This catches validation warnings: Validate sets Succeeded false but leaves
                      // the status at Success, so a warning and the success line are both shown
                      // for the same file.
                      if (!report.Succeeded && report.UploadStatus != ScriptUploadReport.ScriptUploadStatusEnum.SameNameFailure && report.UploadStatus != ScriptUploadReport.ScriptUploadStatusEnum.UploadError)
                      {
                          //in case of SameNameFailure or UploadError ,succeeded=false but the message is shown below
                          msgBuilder.AppendFormat("<font color='red'>{1} {0}</font>", report.UploadStatusDescription, Translate("Warning"));
                      }
                    switch (report.UploadStatus)
                    {
                        case ScriptUploadReport.ScriptUploadStatusEnum.Success:
                        case ScriptUploadReport.ScriptUploadStatusEnum.Warning:
                            // There may be warnings in the report for successful uploads and we want to show the path the script was uploaded to.
                            textName.Text = "";
                            textDescription.Text = "";
                        msgBuilder.Append(String.Format("{2} {1} {4} '{0}' {3}. <br /> ", HttpUtility.HtmlEncode(selectedFolder), HttpUtility.HtmlEncode(name), Translate("Successfullyuploaded"), Translate("folder"), Translate("into")));
                        break;
                        case ScriptUploadReport.ScriptUploadStatusEnum.NameChanged:
                          textName.Text = "";
                          textDescription.Text = "";
                            msgBuilder.Append(String.Format("{3} {1} {5} '{0}' {4} {2}. <br /> ", HttpUtility.HtmlEncode(selectedFolder), HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(report.NewScriptName), Translate("Successfullyuploaded"), Translate("Sscriptrenamed"), Translate("into")));
                            break;
                        case ScriptUploadReport.ScriptUploadStatusEnum.SameNameFailure:
                            // The duplicate message names the text typed in textName, not the
                            // uploaded file's name.
                            msgBuilder.Append(String.Format("<font color='red'>'{1}' {2} '{0}' {3}. </font><br /> ", HttpUtility.HtmlEncode(selectedFolder), HttpUtility.HtmlEncode(textName.Text), Translate("alreadyexistin"), Translate("folder")));
                            break;
                        case ScriptUploadReport.ScriptUploadStatusEnum.UploadError:
                            msgBuilder.Append(String.Format("<font color='red'>{3} {1} {4} '{0}' {5}. {2}</font><br /> ", HttpUtility.HtmlEncode(selectedFolder), HttpUtility.HtmlEncode(name), report.UploadStatusDescription, Translate("Errorwhileuploading"), Translate("into"),Translate("folder")));
                            break;
                    }
              context.PrimaryPercent = 100;
              // total is at least 1 inside the loop, so the division cannot be by zero.
              context.SecondaryPercent = 100 * currentFileIndex / total;
              context.SecondaryValue = currentFileIndex;
              currentFileIndex++;
            }
           }
            lblNote.Text = msgBuilder.ToString();

        }
        /// <summary>
        /// Picks the folder id from the presenter's selected data set: its parent when it is a
        /// node, else its own id. A parseable tree selection replaces it. The name match ignores
        /// case, and only the typed name is trimmed.
        /// </summary>
        private bool IsExistsInFolder(string nodeName)
        {
            IPALDataSet newModel = Presenter.GetPALDataSetPresenter().SelectedDataSet;
          int selectedId = newModel.IsNode ? newModel.ParentID : newModel.Id;
          // The folder chosen in the tree is the one the data set is stored in.
          int chosenFolderId;
          if (PALTree.SelectedNode() != null && int.TryParse(PALTree.SelectedNode().Value, out chosenFolderId))
          {
              selectedId = chosenFolderId;
          }

            return Presenter.GetPALDataSetPresenter().Get().Any(item => item.ParentID == selectedId && 
                item.Name.ToLower() == nodeName.ToLower().Trim());

        }

        /// <summary>
        /// Starts from a successful report and turns it into a warning report when the package
        /// check returns items.
        /// </summary>
        private ScriptUploadReport Validate(UploadedFile zipPostedFile)
        {
            var report = new ScriptUploadReport {Succeeded = true, UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.Success};
            PackageValidationResult validationResult =
              Presenter.ValidatePackage(zipPostedFile.InputStream);
            // Rewinds the stream, which the validation read, so SaveAs and AddNewDataSet later
            // read the package from its start.
            zipPostedFile.InputStream.Position = 0;
           if (validationResult != null && validationResult.ValidationItems.Count > 0)
           {
                // Each item is translated with the key ValidationResult plus "Warning". Empty
                // translations are dropped and repeats collapsed, and each remaining line is
                // prefixed with "-".
                var differentMessages =validationResult.ValidationItems.Select(item=>Translate(item.ValidationResult+"Warning",item.Key)).Where(msg=>!string.IsNullOrEmpty(msg)).Distinct();
                var sb = new StringBuilder();
               foreach (var message in differentMessages)
               {
                  sb.AppendFormat("-{0}<br>",message);
               }
               report.Succeeded = false;
               report.UploadStatusDescription = sb.ToString();

           }
           return report;
        }

        private ScriptUploadReport SaveDataSet(UploadedFile zipPostedFile)
        {
            // A duplicate name returns before any file is written or validated.
            if (IsExistsInFolder(textName.Text))
            {
                return new ScriptUploadReport
                {
                    Succeeded = false,
                    UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.SameNameFailure,
                    UploadStatusDescription = Translate("FileNotvalidPackage")
                };

            }
            
            int newDataSetId = -1;
            ScriptUploadReport report;
            try
            {
               
                report=Validate(zipPostedFile);
                string shortFileName = Path.GetFileName(zipPostedFile.FileName);
                // A new GUID in "N" form gives each upload its own folder under the session's
                // temporary path, so files with the same name from earlier uploads do not collide.
                string sessionUploadPath = String.Format("{0}\\orchidtmp\\TempFiles\\{1}\\{2}", LocalInstallation.GetRootDirectoryPath(), TypedSession.ExternalSessionID, Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(sessionUploadPath); // create it
                string serverZipPath = String.Format("{0}\\{1}", sessionUploadPath, shortFileName);
                if (!File.Exists(serverZipPath))
                {
                    zipPostedFile.SaveAs(serverZipPath);
                }
                _logger.Entry(string.Format("SaveDataSet, zipPostedFile:{0}, runTimeOnly:{1}", zipPostedFile.FileName,false));
                // Throws if no tree node is selected or its value is not an integer; the general
                // catch below turns that into an UploadError report.
                Presenter.SelectedDataSetId = int.Parse(PALTree.SelectedNode().Value);
                // Stays -1 when the name is taken from the package; otherwise the combo's selected
                // value must parse as an integer.
                int chosenApplication = -1;
                if (!cbTakeNameFromPackage.GetCheckBoxState())
                {
                    chosenApplication = int.Parse(RadComboBoxApplication.SelectedValue);
                }

                IPALDataSet dataSetModel = Presenter.AddNewDataSet(textName.Text, textDescription.Text, zipPostedFile.GetName(), serverZipPath, zipPostedFile.InputStream, chosenApplication);
                newDataSetId = dataSetModel.Id;
              Presenter.GetPALDataSetPresenter().SelectedDataSetId = dataSetModel.Id;
                // The presenter may store the data set under another name. The report then changes
                // to NameChanged and carries the stored name for the message.
                if (dataSetModel.Name != textName.Text)
                {
                    report.UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.NameChanged;
                    report.NewScriptName = dataSetModel.Name;
                }
            }
            catch (InvalidPackageException invalidPackageException)
            {
                _logger.Warn("Uploaded package was invalid.", invalidPackageException);
                // newDataSetId is positive only once AddNewDataSet has returned, so the delete
                // runs only when something was added.
                if (newDataSetId > 0)
                {
                    Presenter.DeleteSelectedPALDataSet();
                }
                return new ScriptUploadReport
                {
                    Succeeded = false,
                    UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.UploadError,
                    UploadStatusDescription = Translate("FileNotvalidPackage")
                };
            }
            catch (Exception e)
            {
                _logger.Error("Failure while uploading package", e);
                if (newDataSetId > 0)
                {
                    Presenter.DeleteSelectedPALDataSet();
                }
                return new ScriptUploadReport
                {
                    Succeeded = false,
                    UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.UploadError,
                    UploadStatusDescription = Translate("ErrorUploadingPackage")
                };
            }
            // The exit entry is logged only on the path that returns the normal report.
            _logger.Exit("SaveDataSet");
            return report;
        }

        /// <summary>
        /// Fills the combo on request with every linked application: the name as text, the id as
        /// value, and the description as an item attribute.
        /// </summary>
        protected void RadComboBoxApplication_ItemsRequested(object sender, RadComboBoxItemsRequestedEventArgs e)
        {
            foreach (var app in Presenter.GetLinkedApplicationPresenter().Get())
            {
                var item = new RadComboBoxItem {Text = app.Name, Value = app.Id.ToString()};
                item.Attributes.Add("Description", app.Description);
                RadComboBoxApplication.Items.Add(item);
                item.DataBind();
            }
        }
        #region Fields

        /// <summary>
        /// One logger is shared by all instances of the page.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(UploadDataSet));

        #endregion
	}
}
