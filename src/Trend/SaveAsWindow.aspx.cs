/*
 * Dialog that copies either a trend report or, when the request carries a positive mappingId, one
 * of that report's mappings under a new name. Page_Load picks the localized messages and title for
 * that mode. On the first request it also proposes a free name by appending numbered suffixes to
 * the source name. The OK handler checks the typed name against existing names, clones through
 * ReportsManager, and reports the outcome in the message label; a success also closes the window.
 * ReportId and MappingId are read lazily and cached, and every branch keys off MappingId > 0.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Trending.Business.ReportManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class SaveAsWindow : PageBase
    {
        private String EMPTY_SAVE_AS_NAME, ITEM_SAVED, ITEM_NOT_SAVED, NAME_ALREADY_INUSE;
        /// <summary>
        /// Cache of the parsed reportId; it stays null while parsing fails, so the getter re-reads
        /// the request on each call.
        /// </summary>
        private int? _reportId;
        private int? _mappingId;
        /// <summary>
        /// Request[...] searches the query string, form, cookies and server variables; a missing or
        /// non-integer value gives 0.
        /// </summary>
        protected int ReportId
        {
            get
            {
                if (!_reportId.HasValue)
                {
                    int _id;
                    if (!int.TryParse(Request["reportId"], out _id))
                        return 0;

                    _reportId = _id;
                }

                return _reportId.Value;
            }
        }

        /// <summary>
        /// Same parsing rule as ReportId; any positive value switches the whole page into mapping
        /// mode.
        /// </summary>
        protected int MappingId
        {
            get
            {
                if (!_mappingId.HasValue)
                {
                    int _id;
                    if (!int.TryParse(Request["mappingId"], out _id))
                        return 0;

                    _mappingId = _id;
                }

                return _mappingId.Value;
            }
        }



        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js",
                this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js",
                this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            // itemTypeString is inserted into each format message, so one set of resource strings
            // serves both modes.
            var itemTypeString = MappingId > 0 ? GetLocalResourceObject("Mapping").ToString() : GetLocalResourceObject("TrendReport").ToString();
            EMPTY_SAVE_AS_NAME = string.Format(GetLocalResourceObject("NameIsNotValid").ToString(), itemTypeString);
            ITEM_SAVED = string.Format(GetLocalResourceObject("Saved").ToString(), itemTypeString);
            ITEM_NOT_SAVED = string.Format(GetLocalResourceObject("CannotBeSaved").ToString(), itemTypeString);
            NAME_ALREADY_INUSE = string.Format(GetLocalResourceObject("NameAlreadyUsed").ToString(), itemTypeString);

            if (MappingId > 0)
                Page.Title = GetLocalResourceObject("SaveMappingAs").ToString();
            else
                Page.Title = GetLocalResourceObject("SaveTrendAs").ToString();

            if (!IsPostBack)
            {
                if (MappingId > 0)
                {
                    string sourceName = ReportsManager.GetReportMappingName(MappingId, ReportId);
                    // Mapping names are limited to 30 characters here, report names to 50 below.
                    txtSaveAsName.Text = GetAvailableName(sourceName);

                    txtSaveAsName.MaxLength = 30;
                }
                else
                {
                    string sourceName = ReportsManager.GetReportName(ReportId);
                    txtSaveAsName.Text = GetAvailableName(sourceName);

                    txtSaveAsName.MaxLength = 50;
                }


                txtSaveAsName.Attributes["onkeypress"] = "preventChar();";
            }
        }

        /// <summary>
        /// Tries baseName_1, baseName_2 and so on, returning the first name the mode's existence
        /// check reports free. For example, base "Load" with "Load_1" taken returns "Load_2". A
        /// suffix is always added, even when baseName itself is free. The GUID is returned only if
        /// every suffix below int.MaxValue is taken.
        /// </summary>
        private string GetAvailableName(string baseName)
        {
            for (int suffix = 1; suffix < int.MaxValue; suffix++)
            {
                var newName = baseName + "_" + suffix;
                // Mapping names are checked within ReportId; report names are checked by name
                // alone.
                bool isTaken = MappingId > 0 ? ReportsManager.IsReportMappingNameExist(newName, ReportId) : ReportsManager.IsReportNameExist(newName);
                if (!isTaken)
                    return newName;
            }

            return Guid.NewGuid().ToString();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            string saveAsName = txtSaveAsName.Text;

            if (!string.IsNullOrEmpty(saveAsName))
            {
                // The name is checked again at submit because the user can type over the proposed
                // free name.
                if (MappingId > 0 ? ReportsManager.IsReportMappingNameExist(saveAsName, ReportId) : ReportsManager.IsReportNameExist(saveAsName))
                {
                    txtMessages.Text = NAME_ALREADY_INUSE;
                    txtMessages.Style["color"] = "Red";
                }
                else
                {
                    int saveAsReportId = MappingId > 0 ? ReportsManager.CloneReportMapping(MappingId, ReportId, saveAsName) : ReportsManager.CloneReport(ReportId, saveAsName, CurrentUserName);
                    // A positive id from the clone call counts as success; zero or less shows the
                    // failure message.
                    if (saveAsReportId > 0)
                    {
                        txtMessages.Text = ITEM_SAVED;
                        txtMessages.Style["color"] = "Black";
                        // Disabling OK keeps a second click from cloning again.
                        btnOK.Enabled = false;
                        string script = "GetRadWindow().BrowserWindow.RefreshDashBoard();";
                        // Only report copies refresh the dashboard. The refresh block is
                        // registered before the close block, each under its own GUID key so both
                        // are emitted.
                        if (MappingId <= 0)
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);

                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close();", true);
                    }
                    else
                    {
                        txtMessages.Text = ITEM_NOT_SAVED;
                        txtMessages.Style["color"] = "Red";
                    }
                }
            }
            else
            {

                // An empty name runs no existence check and no clone.
                txtMessages.Text = EMPTY_SAVE_AS_NAME;
            }
        }


    }
}
