/*
 * Lets a user upload a file of license keys, preview the licenses they resolve to in a grid, pick
 * some and install them. btnView_Click saves the upload to a per-session temp folder and reads one
 * key per line into Keys. It also builds a parallel SelectedKeys list, and both live in ViewState;
 * each row's ID label holds its 1-based position in them. Grid data always comes from
 * GetListDataSource, which resolves the keys through the session presenter and by default drops
 * expired and already installed licenses. Handlers first copy row check boxes back into
 * SelectedKeys by ID, and OnPreRender derives the header box and install button from those flags.
 */
namespace IXVEVO.PC.Web.UI.UserSite.License
{
    using IXVEVO.LT.Logger;

    using Presenters = IXVEVO.PC.Licenses.Presenters;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Text;
    using System.Threading;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Telerik.Web.UI;

    using IXVEVO.PC.Licenses.Model.Api;

    using IXVEVO.PC.Common.Configuration;

    using Properties;

    public partial class AddLicenseFromFile : LicensePageBase
    {
        /// <summary>
        /// Toolbar item positions; SetToolbarStates shows only one of these two, the one that
        /// switches to the other mode.
        /// </summary>
        private const int TOOLBAR_HIDE_EXPIRED_AND_EXISTED_INDEX = 0;
        private const int TOOLBAR_SHOW_ALL_INDEX = 1;
        private const int LICENSES_GRID_ID_CELL_INDEX = 2;
        private const int LICENSES_GRID_CHECK_BOX_CELL_INDEX = 3;
        /// <summary>
        /// Positions of the capacity, VUSERS and concurrent runs cells that ItemDataBound blanks
        /// when they read 0; they must match the column order in the grid markup.
        /// </summary>
        private const int LICENSES_GRID_CAPACITY_CELL_INDEX = 8;
        private const int LICENSES_GRID_VUSERS_CELL_INDEX = 9;
        private const int LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX = 10;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddLicenseFromFile));
        /// <summary>
        /// Count of GetID calls in this request, starting at 0 because the page object is new each
        /// request; ItemDataBound reads _index - 1 as the position of the row being bound.
        /// </summary>
        private int _index;
        /// <summary>
        /// Not kept in ViewState, so every request starts with expired and existing licenses
        /// hidden; only a ShowAllLicenses toolbar click clears it, and only for that request's
        /// binding.
        /// </summary>
        private bool _hideExpiredAndExistedLicenses = true;

        protected RadGrid GridViewControl
        {
            get { return LicensesList; }
        }

        /// <summary>
        /// Key lines read from the uploaded file, in file order, kept in ViewState across
        /// postbacks; null until a file has been viewed, which GetListDataSource treats as an empty
        /// grid.
        /// </summary>
        private IList<string> Keys
        {
            get
            {
                if (ViewState["Keys"] != null)
                {
                    return ViewState["Keys"] as IList<string>;
                }

                return null;
            }
            set
            {                
                ViewState["Keys"] = value;
            }
        }

        /// <summary>
        /// One flag per resolved key, aligned with Keys by index: position n-1 belongs to the row
        /// whose ID label shows n. Rebuilt by InitSelectedKeys, refreshed from check boxes before
        /// install and toolbar actions, and cleared for keys that installed.
        /// </summary>
        private IList<bool> SelectedKeys
        {
            get
            {
                if (ViewState["SelectedKeys"] != null)
                {
                    return ViewState["SelectedKeys"] as IList<bool>;
                }

                return null;
            }
            set
            {
                ViewState["SelectedKeys"] = value;
            }
        }

        #region Page Event Handlers
        protected override void OnInit(EventArgs e)
        {
            _logger.Entry("OnInit(EventArgs e)");

            base.OnInit(e);

            // Handlers are attached in OnInit so they exist before the grid raises NeedDataSource
            // or ItemDataBound later in the request.
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
            GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;

            // Sets toolbar visibility for the default hide mode; the handlers call it again after
            // changing the mode.
            SetToolbarStates();

            _logger.Exit("OnInit(EventArgs e)");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AddNewLicense.aspx.js", ResolveUrl("~/License/AddLicenseFromFile.aspx.js"));

            if (RadUpload1.UploadedFiles.Count > 0)            
            {
                // The name comes from the client, so it is HTML-encoded before going into the
                // label.
                lblLicensesFilePath.Text = Server.HtmlEncode(RadUpload1.UploadedFiles[0].FileName);                
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridViewControl.AddEmptyRows(GridViewControl.PageSize);
            GridHeaderItem headerItem = GridViewControl.MasterTableView.GetItems(GridItemType.Header)[0] as GridHeaderItem;

            bool temp1, temp2, temp3;
            // temp1 means every selectable row on the page is flagged, temp2 that at least one is,
            // temp3 that a selectable row exists. temp1 starts true, so a page with no selectable
            // rows would report all selected, which is why temp3 is also required.
            GetRowsSelectionStatus(out temp1, out temp2, out temp3);

            // Example: three selectable rows all flagged checks the header box and enables
            // install; two of three only enables install; none flagged, or no selectable rows,
            // disables it.
            if (temp1 && temp3)
            {
                CheckBox headerChkbox = headerItem.FindControl("headerChkbox") as CheckBox;
                if (headerChkbox != null)
                {
                    headerChkbox.Checked = true;
                }

                btnInstall.Enabled = true;

            }
            else if (temp2)
            {
                btnInstall.Enabled = true;
            }
            else
            {
                btnInstall.Enabled = false;
            }
        }
        #endregion 

        #region grid events
        private void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)");
            if (e.Item is GridDataItem)
            {
                // Relies on GetID having run once for this row before this event, so _index - 1 is
                // this row's position in the bound list, filtered or not.
                var i = (LicensesList.DataSource as IList<IXVEVO.PC.Licenses.Model.Api.ILicense>)[_index - 1];
                var expiredImage = e.Item.FindControl("expiredImage") as Image;
                var alreadyExistsImage = e.Item.FindControl("alreadyExistsImage") as Image;
                var rowChkbox = e.Item.FindControl("rowChkbox") as CheckBox;

                // Expired (hidden) and already installed licenses get their marker image and no
                // visible check box, so they cannot be picked; GetRowsSelectionStatus later reads
                // these display styles to tell selectable rows apart.
                if (i.IsHidden)
                {
                    expiredImage.Style["display"] = "inline";
                    alreadyExistsImage.Style["display"] = "none";
                    rowChkbox.Style["display"] = "none";
                }
                else if (i.IsAlreadyExists)
                {
                    expiredImage.Style["display"] = "none";
                    alreadyExistsImage.Style["display"] = "inline";
                    rowChkbox.Style["display"] = "none";
                }
                else
                {
                    expiredImage.Style["display"] = "none";
                    alreadyExistsImage.Style["display"] = "none";
                    rowChkbox.Style["display"] = "inline";
                    // Only selectable rows restore their check box from SelectedKeys, through the
                    // 1-based ID label, so the flag still matches when filtering has removed
                    // earlier rows.
                    var id = int.Parse((e.Item.FindControl("lblID") as Label).Text.Trim());
                    (e.Item.FindControl("rowChkbox") as CheckBox).Checked = SelectedKeys[id - 1];
                }

                //Not to show zeros
                if (e.Item.Cells[LICENSES_GRID_CAPACITY_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_CAPACITY_CELL_INDEX].Text = string.Empty;
                }

                if (e.Item.Cells[LICENSES_GRID_VUSERS_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_VUSERS_CELL_INDEX].Text = string.Empty;
                }

                if (e.Item.Cells[LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX].Text = string.Empty;
                }
            }

            _logger.Exit("GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)");
        }

        private void GridViewControl_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // Raised whenever the grid needs data, including after Rebind in the install and
            // toolbar handlers, so the list is resolved again from Keys each time.
            GridViewControl.DataSource = GetListDataSource();
        }
        #endregion

        protected void btnInstall_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnInstall_Click");

            //store selected.
            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                // Items holds only the rows on the current grid page, so flags for other pages
                // stay as last stored; the ID label maps each row back to its index in Keys.
                var id = int.Parse((item.FindControl("lblID") as Label).Text.Trim());
                SelectedKeys[id - 1] = (item.FindControl("rowChkbox") as CheckBox).Checked;
            }

            var installLicenseErrors = new StringBuilder();

            lblNote.Text = string.Empty;
            var successfulInstallationsCount = 0;
            var installationsAttemptsCount = 0;
            // Walks every key rather than the visible rows, so keys flagged on other grid pages
            // are installed too.
            for (var i = 0; i < SelectedKeys.Count; i++)
            {
                if (SelectedKeys[i])
                {
                    try
                    {
                        installationsAttemptsCount++;
                        var status = Presenters.LicenseHelper.GetIToolbarPresenter(Presenter).AddLicense(Keys[i], ClientLocale);


                        // Warning counts as installed. Clearing the flag stops the key from being
                        // retried on the next click and leaves it unchecked after Rebind.
                        if (status == LicenseStatus.Success || status == LicenseStatus.Warning)
                        {
                            successfulInstallationsCount++;
                            SelectedKeys[i] = false;
                        }
                        else
                        {
                            // i + 1 is the key's 1-based position among the kept lines of the
                            // file, the same number GetID gives its row.
                            installLicenseErrors.Append(string.Format(Translate("LicensekeyText"), i + 1));
                            installLicenseErrors.Append(GetErrorMessage(status));
                            
                            installLicenseErrors.Append("<br>");
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception only marks this key as failed; the loop continues with the
                        // next flagged key.
                        _logger.Error(string.Format("License installation Exception: {0}", ex.Message));
                        installLicenseErrors.Append(string.Format(Translate("LicenseInstallationError"), i + 1));
                    }
                }
            }

            if (successfulInstallationsCount > 0)
            {
                // Both inserts go at position 0, so they run in reverse to read summary, line
                // break, then errors. Example: 3 attempts with 2 successes formats
                // SuccessfulInstallations with 2 and 3 ahead of the single error line.
                installLicenseErrors.Insert(0, "<br>");
                installLicenseErrors.Insert(0, string.Format(Translate("SuccessfulInstallations"), successfulInstallationsCount, installationsAttemptsCount));
            }

            lblNote.Text = installLicenseErrors.ToString();

            SetToolbarStates();

            // Rebind raises NeedDataSource, so the grid shows the licenses as the presenter
            // resolves them after installation.
            GridViewControl.Rebind();

            _logger.Exit("btnInstall_Click");
        }

        protected void btnView_Click(object sender, EventArgs e)
        {
            var errors = new StringBuilder();
            GridViewControl.ClientSettings.Selecting.AllowRowSelect = true;
            lblNote.Text = string.Empty;
            if (RadUpload1.InvalidFiles.Count > 0)            
            {

                errors.Append(string.Format("<font style='color:red;'>{0}</font> <br /> ", Translate("Someofyour")));
                // Lists the upload control's allowed extensions joined with commas, then one
                // HTML-encoded line per rejected file.
                errors.Append(string.Format("{0} " + string.Join(",", RadUpload1.AllowedFileExtensions) + "<br/>", Translate("Allowedfileextensions")));

                foreach (UploadedFile file in RadUpload1.InvalidFiles)
                {
                    errors.Append(Translate("Filename") + " " + Server.HtmlEncode(file.GetName()) + "<br />");
                }
                lblNote.Text = errors.ToString();
            }
            else
            {
                // Each file replaces Keys and SelectedKeys and rebinds, so with several uploads
                // the grid ends on the last one processed.
                foreach (UploadedFile postedFile in RadUpload1.UploadedFiles)
                {
                    string filePath = GetLicenseFilePath(postedFile);

                    // Keys must be set before InitSelectedKeys, which resolves them to seed the
                    // flags.
                    Keys = GetFileLicenseInfo(filePath);
                    InitSelectedKeys();
                    GridViewControl.DataSource = GetListDataSource();
                    GridViewControl.DataBind();
                }
            }

            // Enabled here unconditionally; OnPreRender recomputes it from the flags before the
            // page renders.
            btnInstall.Enabled = true;
            SetToolbarStates();

            // Read after the loop; when no valid file was uploaded there is no license list here.
            if ((GridViewControl.DataSource as IList<IXVEVO.PC.Licenses.Model.Api.ILicense>)?.Count == 0)
            {
                // Reached when a file was read but the default filter left no rows, meaning every
                // license is expired or already installed.
                lblNote.Text = Translate("allLicensesAreInstalledOrExpired");
            }
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Remember selected
            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                int id = int.Parse((item.FindControl("lblID") as Label).Text.Trim());
                SelectedKeys[id - 1] = (item.FindControl("rowChkbox") as CheckBox).Checked;
                // Also marks the grid row selected so its highlight matches its check box.
                item.Selected = (item.FindControl("rowChkbox") as CheckBox).Checked;
            }

            var button = e.Item as RadToolBarButton;

            switch (button.CommandName)
            {
                case "RemoveExpiredAndExistedLicenses":
                    _hideExpiredAndExistedLicenses = true;
                    SetToolbarStates();
                    // Rebind refetches through NeedDataSource under the new mode, after
                    // SetToolbarStates has swapped the visible button.
                    GridViewControl.Rebind();
                    break;
                case "ShowAllLicenses":
                    _hideExpiredAndExistedLicenses = false;
                    SetToolbarStates();
                    GridViewControl.Rebind();
                    break;
                default:
                    // Other commands return before the empty-list check, since the grid was not
                    // rebound.
                    return;
            }

            // DataSource was set by the NeedDataSource run that Rebind just triggered; the message
            // appears only when an upload is part of this request.
            if ((GridViewControl.DataSource as IList<IXVEVO.PC.Licenses.Model.Api.ILicense>).Count == 0 && RadUpload1.UploadedFiles.Count > 0)            
            {
                lblNote.Text = Translate("allLicensesAreInstalledOrExpired");
            }
        }

        #region methods
        /// <summary>
        /// Scans the rows on the current grid page, treating a row as selectable when neither
        /// marker image is displayed, and reads its flag from SelectedKeys rather than from the
        /// check box.
        /// </summary>
        private void GetRowsSelectionStatus(out bool allSeleced, out bool atLeastOneSelected, out bool hasAtLeastOneNewLicense)
        {
            allSeleced = true;
            hasAtLeastOneNewLicense = false;
            atLeastOneSelected = false;

            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                var expiredImage = item.FindControl("expiredImage") as Image;
                var alreadyExistsImage = item.FindControl("alreadyExistsImage") as Image;

                if (!expiredImage.Style["display"].Equals("inline") && 
                    !alreadyExistsImage.Style["display"].Equals("inline"))
                {
                    var id = int.Parse((item.FindControl("lblID") as Label).Text.Trim());
                    if (!SelectedKeys[id - 1])
                    {
                        allSeleced = false;
                    }
                    else
                    {
                        atLeastOneSelected = true;
                    }

                    hasAtLeastOneNewLicense = true;
                }
            }
        }

        /// <summary>
        /// Seeds one flag per resolved license in Keys order: new licenses are preselected, expired
        /// or existing ones are not. Assumes ResolveLicenses returns one license per key in the
        /// same order, since the flags are indexed like Keys.
        /// </summary>
        private void InitSelectedKeys()
        {
            SelectedKeys = new List<bool>();
            foreach (var license in Presenters.LicenseHelper.GetIShowLicensesPresenter(Presenter).ResolveLicenses(Keys))
            {
                if (license.IsHidden || license.IsAlreadyExists)
                {
                    SelectedKeys.Add(false);
                }
                else
                {
                    SelectedKeys.Add(true);
                }
            }
        }

        /// <summary>
        /// Returns an empty list before any file has been viewed. Otherwise it resolves all keys
        /// again and, in hide mode, keeps only licenses that are neither hidden nor already
        /// existing, in key order.
        /// </summary>
        private IList<IXVEVO.PC.Licenses.Model.Api.ILicense> GetListDataSource()
        {
            if (Keys == null)
            {
                return new List<IXVEVO.PC.Licenses.Model.Api.ILicense>();
            }
            var result = Presenters.LicenseHelper.GetIShowLicensesPresenter(Presenter).ResolveLicenses(Keys);
            if (_hideExpiredAndExistedLicenses)
            {
                return result.Where(lic => !lic.IsHidden && !lic.IsAlreadyExists).ToList();
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Formats the result as title, hyphen, message from the site resources; for Expired it
        /// reads LicenseExpiredMessage_Title and LicenseExpiredMessage.
        /// </summary>
        private string GetErrorMessage(LicenseStatus status)
        {
            var oResourceFile = new ResourceManager(typeof(IXVEVO.PC.Web.UI.UserSite.Properties.Resources));
            string statusMessageId = GetStatusMessageId(status);

            return string.Format("{0}-{1}", oResourceFile.GetString(statusMessageId + "_Title"), oResourceFile.GetString(statusMessageId));
        }

        private string GetLicenseFilePath(UploadedFile txtPostedFile)
        {
            // Path.GetFileName drops any directory part the client sent with the name.
            string localFile, localPath; string fileName = Path.GetFileName(txtPostedFile.FileName);
            // The folder is the root path, then orchidtmp, TempFiles, the session id and the
            // upper-cased file name without .TXT or .DAT; keys.txt gives KEYS and lic.dat gives
            // LIC. The .DAT removal runs on the whole path.
            localPath = String.Format("{0}\\orchidtmp\\TempFiles\\{1}\\{2}",
                LocalInstallation.GetRootDirectoryPath(), TypedSession.ExternalSessionID, fileName.ToUpper().Replace(".TXT", "")).Replace(".DAT", "");
            // An earlier upload of the same name in this session is deleted with its folder, so
            // the folder then holds only this file.
            if (Directory.Exists(localPath)) { Directory.Delete(localPath, true); };
            Directory.CreateDirectory(localPath);

            localFile = String.Format("{0}\\{1}", localPath, fileName);

            // The folder was just recreated empty, so in practice the file is absent and gets
            // saved.
            if (!File.Exists(localFile))
            {
                txtPostedFile.SaveAs(localFile);
            }
            return localFile;
        }

        /// <summary>
        /// Returns each line trimmed, skipping empty lines and lines whose trimmed text starts with
        /// #; for example '  # note' is skipped and ' ABC ' becomes ABC. Read errors propagate to
        /// the caller.
        /// </summary>
        private static IList<string> GetFileLicenseInfo(string path)
        {
            var result = new List<string>();
            try
            {
                var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                var streamReader = new StreamReader(fileStream);

                while (!streamReader.EndOfStream)
                {
                    var buffer = streamReader.ReadLine().Trim();
                    if (!buffer.StartsWith("#") && buffer.Length > 0)
                        result.Add(buffer);
                }

                streamReader.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
                throw;
            }
            return result;            
        }

        /// <summary>
        /// Called once per grid row as it binds, advancing _index. In hide mode the nth listed
        /// license is mapped back through FacotryLicense to its 1-based position in Keys, and two
        /// identical key lines both map to the first one's position. In show-all mode the list
        /// follows Keys order, so _index is already that position.
        /// </summary>
        protected int GetID()
        {
            _index++;
            if (_hideExpiredAndExistedLicenses)
            {
                var currentListedItem = (GridViewControl.DataSource as IList<IXVEVO.PC.Licenses.Model.Api.ILicense>)[_index - 1];
                return Keys.IndexOf(currentListedItem.FacotryLicense) + 1;
            }

            return _index;
        }

        /// <summary>
        /// Shows only the button that leaves the current mode: in hide mode the show-all button,
        /// otherwise the hide button.
        /// </summary>
        private void SetToolbarStates()
        {
            licensesToolbar.Items[TOOLBAR_HIDE_EXPIRED_AND_EXISTED_INDEX].Visible = !_hideExpiredAndExistedLicenses;
            licensesToolbar.Items[TOOLBAR_SHOW_ALL_INDEX].Visible = _hideExpiredAndExistedLicenses;
        }

        #endregion
    }
}
