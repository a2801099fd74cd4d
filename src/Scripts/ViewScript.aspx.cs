/*
 * Renders a read-only view of a load-test script chosen by query-string parameters. It lists the
 * script's action and included files in clickable tables and puts the selected file's marked-up
 * text in a hidden field for client script to display. Page_Load shows one of three panels (noise
 * generation, error or script view), and the script view takes the JMeter path or the Vugen path
 * depending on the protocol type. ScriptID, Script, the file lists and a ScriptLogicManager are
 * all loaded lazily; the manager is cached in session under a key built from script ID and
 * version. The selected file travels between requests in hidSelectedAction, and the page also
 * saves the edited description and fills a grid of tests that use the script.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Common;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.WebControls;
using Resources = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
	public class ViewScript : PageBase
	{
		#region Fields

		/// <summary>
		/// Shared by all instances and created once in the static constructor.
		/// </summary>
		private static readonly ILTLogger _logger;
		/// <summary>
		/// Semicolon-terminated list that LoadNode tests by appending ";" to a file's extension.
		/// ".dll" matches through ".dll;", and a file with no extension gives ";", which the list
		/// also contains, so such files are not shown either.
		/// </summary>
		private const string NON_ASCII_FILES_EXTENSIONS = ".exe;.dll;.gif;.ico;.bmp;.jpg;.ocx;.zip;.rar;.class;";
		private const string JMETER_EXTENSION = ".jmx";
		/// <summary>
		/// Marker words that LoadNode writes into the file text in place of indentation, line
		/// breaks and bold markup; they reach the browser through hidCode.
		/// </summary>
		private const string SPACE_TAG = "SPACE";
		private const string NEW_LINE_TAG = "NEW_LINE";
		private const string BOLD_START_TAG = "BOLD_START";
		private const string BOLD_END_TAG = "BOLD_END";
		/// <summary>
		/// Per-request caches mapping file name to HTML-encoded display name, filled on first
		/// access by ScriptActions and IncFiles.
		/// </summary>
		private IDictionary<string, string> _scriptActions;
		private IDictionary<string, string> _incFiles;
		private IDesignGroupPresenter _presenter;
		/// <summary>
		/// Stays null when ScriptID is -1 or the lookup finds nothing, in which case each later
		/// Script access repeats the lookup.
		/// </summary>
		private ITest _script;
		/// <summary>
		/// Per-request reference to the manager held in session; see the ScriptLogicManager
		/// property.
		/// </summary>
		private ScriptLogicManager _scriptLogicManager;
		#endregion Fields

		#region Controls

		protected UpdatePanel UpdatePaneToolBar;
		protected Panel PanelViewScript;
		protected Table tblScriptDetails;
		protected RadSplitter MainSplitter;
		protected RadPane UpperPane;
		protected RadSplitter RadSplitter1;
		protected RadPane MiddlePane1;
		protected Label lblActions;
		protected Table tblScriptActions;
		protected Label lblFiles;
		protected Table tblScriptFiles;
		protected RadSplitBar RadSplitBar2;
		protected RadPane RadPane1;
		protected Label lblSelectedAction;
		protected Literal actionsInfo;
		protected RadPane BottomPane;
		protected RadTabStrip RadTabStrip;
		protected RadMultiPage ScriptDetails;
		protected RadPageView Description;
		protected RadSplitter DescriptionSplitter;
		protected Button btnSaveDescription;
		protected RadEditor ediDescription;
		protected RadPageView RelatedTests;
		protected RadGrid RelatedTestsGrid;
		protected RadPageView AttachmentsPage;
		protected PCWeb.Attachments.Attachments Attachments;
		protected UpdatePanel UpdatePanelToolBar;
		protected Button EditScriptParameters;
		protected AuthorizationButton btnDownload;
		protected Button btnClose;
		protected Panel PanelViewScriptError;
		protected System.Web.UI.WebControls.Image imgFailure;
		protected Label lblOperationCompleted2;
		protected Label lblFailureStatus;
		protected Label lblFailureMessage;
		protected Label lblFailureMessage2;
		protected Label lblFailureMessage3;
		protected Panel PanelViewScriptNoiseGeneration;
		protected System.Web.UI.WebControls.Image Image1;
		protected Label Label1;
		protected Label Label2;
		/// <summary>
		/// hidSelectedAction carries the chosen file name across postbacks; hidCode receives that
		/// file's marked-up text.
		/// </summary>
		protected HiddenField hidSelectedAction;
		protected HiddenField hidZippedScript;
		protected HiddenField hidCode;
		protected Button btnRefresh;
		protected RadWindowManager RadWindowManager1;

		#endregion Controls

		#region Constructors

		static ViewScript()
		{
			_logger = LTLogger.GetLogger(typeof (ViewScript));
		}

		#endregion Constructors

		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// A request carrying fakeCall returns before any registration or rendering.
				if (Request["fakeCall"] != null)
					return;

				//register required java scripts
				PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/RTS/styles.css"), true);
				PageHeaderManager.RegisterJavascriptInclude(this, "ViewScript.aspx.js", ResolveUrl("~/Scripts/ViewScript.aspx.js"));
				PageHeaderManager.RegisterJavascriptInclude(this, "highlightScript.js", ResolveUrl("~/Scripts/highlightScript.js"));
				PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
				PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
				PageHeaderManager.RegisterStylesheetLink(this, "ViewScript.css", ResolveUrl("~/Scripts/ViewScript.css"), true);

				TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof (RadWindow), Skins.Hay);
				TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadGrid), Skins.Hay);
				TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadTabStrip), Skins.Hay);
				TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadToolBar));
				TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof (RadSplitter));

				//only if first time load
				if (!IsPostBack)
				{
					//reset logic manager because users can incorrectly refresh page
					Session[ScriptLogicManagerSessionKey] = null;

					// Exceptions in these first-load checks are caught and ignored, so page setup
					// continues below them.
					try
					{
						// JMeter scripts and TruWeb scripts (matched case-insensitively) hide the
						// parameter editor.
						if (Script.ProtocolType == "JMETER" || Script.ProtocolType.ToUpper() == "TRUWEB")
							EditScriptParameters.Visible = false;
						// A non-JMeter script under version control that is not checked out by the
						// current user shows the button disabled with a tooltip. Because this runs
						// after the check above, it re-shows the button for TruWeb scripts in that
						// state.
						if (Script.ProtocolType != "JMETER" && !string.IsNullOrEmpty(Script.VcStatus) && !VcHelper.IsCheckedOutByMe(Script))
						{
							EditScriptParameters.Visible = true;
							EditScriptParameters.Enabled = false;
							EditScriptParameters.ToolTip = Translate("toolTipEditParametersNeedCheckout");

						}
						// Version 1 cannot be viewed: the error panel is shown and the method
						// returns early, skipping the script view, the description and the related
						// tests.
						if(Version.HasValue)
						{
							if (Version.Value == 1)
							{
								HandlePanels(false);
								lblFailureStatus.Text = Translate("ErrorMessageViewScriptHistoryVersion1");
								btnDownload.Visible = false;
								btnClose.Visible = ShowCloseAction;
								return;
							}
						}
					}
					catch { }
				}

				//noise generation in progress
				if (ScriptID == -1)
				{
					// ScriptID is -1 when neither ScriptId nor a resolvable run group is supplied;
					// the page treats that as noise generation in progress and shows only that
					// panel.
					PanelViewScript.Visible = false;
					PanelViewScriptError.Visible = false;
					PanelViewScriptNoiseGeneration.Visible = true;
                    btnDownload.Visible = false;
					EditScriptParameters.Visible = false;
				}
				else if (Script == null)
				{
					// A usable ID for which the business layer returns no script ends in the error
					// panel.
					HandlePanels(false);
					lblFailureStatus.Text = Translate("lblOperationCompleted2Resource1.Text");
					btnDownload.Visible = false;
				}
				else
				{
					// Only an exact "JMETER" takes the disk-scanning path; every other protocol
					// takes the Vugen path.
					if (Script.ProtocolType == "JMETER")
					{
						ViewJMeterScript();
					}
					else
					{
						ViewVugenScript();
				}
				}

				if (Script != null)
				{
					// Download is hidden for checked-in scripts, compared against the enum
					// member's name.
					if (Script.VcStatus == VcStatus.Checkedin.ToString())
					{
						btnDownload.Visible = false;
					}
				}

				// The description is loaded only on first load, because Page_Load runs before
				// click handlers: doing it on every postback would overwrite the user's edit
				// before btnSaveDescription_OnClick reads it.
				if (!IsPostBack)
					SetDescription();

				// The data source is assigned on every request; RelatedTestsGrid_ItemDataBound
				// decorates the rows as they bind.
				if (Script != null)
					PopulateRelatedTestsGrid();

				SetDescriptionVisibility();
			}
			catch (ScriptMissingContentException exp)
			{
                // A missing-content error raised anywhere in the view path ends in the error panel
                // showing the script name and ID.
                _logger.Error(String.Format("{0}. Script id: {1}", exp.Message, ScriptID));
				HandlePanels(false);
				lblFailureStatus.Text = String.Format(Translate("ScriptMissingContentMsgFormat"), Script.Name, ScriptID);
                btnDownload.Visible = false;
				EditScriptParameters.Visible = false;
				btnClose.Visible = ShowCloseAction;
			}
		}

		/// <summary>
		/// A null description leaves the editor's content as the markup defines it.
		/// </summary>
		private void SetDescription()
		{
			if (Script != null && Script.Description != null)
			{
				ediDescription.Content = Script.Description;
			}
		}
		/// <summary>
		/// View Vugen script
		/// </summary>
		private void ViewVugenScript()
		{
			// InitActionTable must run before LoadNode: on first load it sets hidSelectedAction to
			// the first action, which LoadNode then displays.
			HandlePanels(true);
			Title = string.Format("{0}-{1}",Translate("PageResource1.Title") , Script.Name);
			string currActionName;
			InitActionTable("", out currActionName);
			InitScriptInfoTable();
			string currIncName;
			InitIncludedFilesTable(hidSelectedAction.Value, out currIncName);

			if (!string.IsNullOrEmpty(hidSelectedAction.Value))
				LoadNode(hidSelectedAction.Value);

			string version = "undefined";
			if (Version.HasValue) version = Version.ToString();
			// Handlers are appended to OnClientClick, and "return false" stops the postback. For
			// example, ScriptID 42 with no Version gives onClienEditScriptParameters('42',
			// 'undefined').
			EditScriptParameters.OnClientClick += String.Format("onClienEditScriptParameters('{0}', '{1}'); return false;", ScriptID, version);
			btnDownload.OnClientClick += String.Format("onClientDownload('{0}', '{1}'); return false;", ScriptID, version);
			btnClose.Visible = ShowCloseAction;
		}

		/// <summary>
		/// View JMeter script
		/// </summary>
		private void ViewJMeterScript() 
		{
			HandlePanels(true);
			Title = string.Format("{0}-{1}",Translate("PageResource1.Title"), Script.Name);

			// JMeter files are found on disk. If the upload metadata file exists locally, every
			// .jmx and .csv file under its folder, including subfolders, is added to ScriptActions
			// keyed and named by bare file name. These entries are not HTML-encoded, and
			// same-named files in different subfolders share one entry.
			string metadataPath = ScriptLogicManager.GetLocalFilePath("ScriptUploadMetadata.xml");
			if (File.Exists(metadataPath))
			{
				var dir = Path.GetDirectoryName(metadataPath);
				if( dir != null )
					foreach (string file in Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).Where(file => file.ToLower().EndsWith(JMETER_EXTENSION) || file.ToLower().EndsWith(".csv")).ToArray())
					{
						ScriptActions[Path.GetFileName(file)] = Path.GetFileName(file);
					}
			}

			string currActionName;
			// The JMeter view has no included-files table and no edit-parameters handler.
			InitJMeterActionTable("", out currActionName);
			InitScriptInfoTable();

			if (!string.IsNullOrEmpty(hidSelectedAction.Value))
				LoadNode(hidSelectedAction.Value);

			string version = "undefined";
			if (Version.HasValue) version = Version.ToString();
			btnDownload.OnClientClick += String.Format("onClientDownload('{0}', '{1}'); return false;", ScriptID, version);
			btnClose.Visible = ShowCloseAction;
		}

		/// <summary>
		/// Builds two rows: name with ID across three columns, then type and last-update time. The
		/// label cell is right-aligned at 100% width so it takes up the free space. LastModified
		/// must have a value, and it is formatted with the invariant culture.
		/// </summary>
		private void InitScriptInfoTable()
		{
			if (Script == null) return;

			TableRow tblRow = new TableRow();

			TableCell tableCell = new TableCell();
			TableCell tableCellDesign = new TableCell();
			tableCell.CssClass = "BoldTitle";
			tableCell.Text = Translate("ScriptTableNameText") + " : ";
			tableCell.Font.Size = new FontUnit(FontSize.Small);
			tableCell.Style.Add("white-space", "nowrap");

			tblRow.Cells.Add(tableCell);

			tableCellDesign.Text = Script.Name + " (" + Script.ID +")";
			tableCellDesign.Font.Size = new FontUnit(FontSize.Small);
			tableCellDesign.Style.Add("white-space", "nowrap");
			tableCellDesign.ColumnSpan = 3;
			tblRow.Cells.Add(tableCellDesign);
			tblScriptDetails.Rows.Add(tblRow);

			tblRow = new TableRow();
			tableCell = new TableCell();
			tableCell.CssClass = "BoldTitle";
			tableCell.Text = Translate("ScriptTableTypeText") + " : ";
			tableCell.Font.Size = new FontUnit(FontSize.Small);
			tableCell.Style.Add("white-space", "nowrap");
			tblRow.Cells.Add(tableCell);
			tableCellDesign = new TableCell();
			tableCellDesign.Text = Script.ProtocolType;
			tableCellDesign.Font.Size = new FontUnit(FontSize.Small);
			tableCellDesign.Style.Add("white-space", "nowrap");
			tblRow.Cells.Add(tableCellDesign);
			tableCell = new TableCell();
			tableCell.CssClass = "BoldTitle";
			tableCell.Text = Translate("ScriptTableLastUpdateText") + " : ";
			tableCell.Font.Size = new FontUnit(FontSize.Small);
			tableCell.HorizontalAlign = HorizontalAlign.Right;
			tableCell.Width = new Unit("100%");
			tblRow.Cells.Add(tableCell);
			var lastModifed = Script.LastModified.Value.ToString(CultureInfo.InvariantCulture);
			tableCellDesign = new TableCell();
			tableCellDesign.Text = lastModifed;
			tableCellDesign.Font.Size = new FontUnit(FontSize.Small);
			tableCellDesign.Style.Add("white-space", "nowrap");
			tblRow.Cells.Add(tableCellDesign);

			// A trailing empty cell ends the second row.
			tableCellDesign = new TableCell();
			tblRow.Cells.Add(tableCellDesign);
			tblScriptDetails.Rows.Add(tblRow);
		}

		/// <summary>
		/// Keys are raw file names used for lookups and local paths; only the display values are
		/// encoded. The result is null if the manager returns null.
		/// </summary>
		private IDictionary<string, string> ScriptActions
		{
			get
			{
				if (_scriptActions == null)
				{
					_scriptActions = SanitizeValuesForView(ScriptLogicManager.GetScriptActionsFilesToNames());
				}
				return _scriptActions;
			}
		}

		private IDictionary<string, string> IncFiles
		{
			get
			{
				if (_incFiles == null)
				{
					_incFiles = SanitizeValuesForView(ScriptLogicManager.GetScriptIncludedFiles());
				}
				return _incFiles;
			}
		}
		/// <summary>
		/// Copies the keys unchanged and HTML-encodes the values, so "a&lt;b" becomes "a&amp;lt;b";
		/// null input gives null.
		/// </summary>
		private IDictionary<string, string> SanitizeValuesForView(IDictionary<string, string> scriptEntries)
		{
			if (scriptEntries != null)
				return scriptEntries.ToDictionary(entry => entry.Key, entry => HttpUtility.HtmlEncode(entry.Value));

			return null;
		}

		/// <summary>
		/// add actions to left table list
		/// </summary>
		private void InitActionTable(string currFileSelection, out string currActionName)
		{
			var defaultFile = AddToTable(ScriptActions, Translate("ScriptTableActionsText"), lblActions, tblScriptActions);
			//if there is no actions in script tree view make failure add to table
			if (defaultFile == null)
			{
				TableRow tblRow = new TableRow();
				TableCell tableCell = new TableCell();
				tblRow.Cells.Add(tableCell);
				tableCell.Text = Translate("NoActionsFoundErrorMsg");
				tableCell.Font.Size = new FontUnit(FontSize.Small);
				tblScriptActions.Rows.Add(tblRow);
			}
			else
				if (string.IsNullOrEmpty(hidSelectedAction.Value))
				{
					hidSelectedAction.Value = defaultFile;
					currFileSelection = defaultFile;
				}
			ScriptActions.TryGetValue(currFileSelection, out currActionName);
		}

		/// <summary>
		/// add actions to left table list
		/// </summary>
		private void InitJMeterActionTable(string currFileSelection, out string currActionName)
		{
			var defaultFile = AddToTable(ScriptActions, Translate("ScriptTableJMeterScriptText"), lblActions, tblScriptActions);
			//if there is no actions in script tree view make failure add to table
			if (defaultFile == null)
			{
				TableRow tblRow = new TableRow();
				TableCell tableCell = new TableCell();
				tblRow.Cells.Add(tableCell);
				tableCell.Text = Translate("NoActionsFoundErrorMsg");
				tableCell.Font.Size = new FontUnit(FontSize.Small);
				tblScriptActions.Rows.Add(tblRow);
			}
			else
				if (string.IsNullOrEmpty(hidSelectedAction.Value))
				{
					hidSelectedAction.Value = defaultFile;
					currFileSelection = defaultFile;
				}
			ScriptActions.TryGetValue(currFileSelection, out currActionName);
		}

		/// <summary>
		/// add included files to left table list
		/// </summary>
		private void InitIncludedFilesTable(string currFileSelection, out string currFName)
		{
			AddToTable(IncFiles, Translate("ScriptTableIncludedFilesText"), lblFiles, tblScriptFiles);
			IncFiles.TryGetValue(currFileSelection, out currFName);
		}
		/// <summary>
		/// handle panels visibility 
		/// </summary>
		private void HandlePanels(bool state)
		{
			PanelViewScript.Visible = state;
			PanelViewScriptError.Visible = !state;
		}

		/// <summary>
		/// Walks the keys in dictionary order, skipping empty ones. Each row's click calls
		/// changeSelectedAction with the JavaScript-encoded file name and display name. A row is
		/// highlighted when it matches hidSelectedAction, or when nothing is selected and it is the
		/// first row; mouse-out restores the row's own class. Returns the first non-empty key, or
		/// null.
		/// </summary>
		private string AddToTable(IDictionary<string,string> nameToFile, string headerTitle, Label lblHeader, Table tblContent)
		{
			string defaultFile = null;
			lblHeader.Text = headerTitle;
			
			if (nameToFile.Keys.Count > 0)
			{
				foreach (var fileName in nameToFile.Keys)
				{
					if (!string.IsNullOrEmpty(fileName))
					{
						TableRow tblRow = new TableRow();
						tblRow.Attributes["onclick"] = string.Format("changeSelectedAction('{0}', '{1}');", HttpUtility.JavaScriptStringEncode(fileName), HttpUtility.JavaScriptStringEncode(nameToFile[fileName]));

						TableCell iconTableCell = new TableCell {Width = Unit.Percentage(5)};
						System.Web.UI.WebControls.Image icon = new System.Web.UI.WebControls.Image {ImageUrl = "~/Images/OneVoice/ictb_action_16.png"};
						iconTableCell.Controls.Add(icon);
						tblRow.Cells.Add(iconTableCell);

						TableCell tableCell = new TableCell { Text = nameToFile[fileName], Font = { Size = new FontUnit(FontSize.Small) } };
						tableCell.Style["cursor"] = "pointer";
						tblRow.Cells.Add(tableCell);

						tblContent.Rows.Add(tblRow);

						if (string.IsNullOrEmpty(defaultFile))
							defaultFile = fileName;

						if (((hidSelectedAction.Value == "" && defaultFile == fileName) || (hidSelectedAction.Value == fileName)))
						{
							tblRow.CssClass = "Action_Selected";
							tblRow.Attributes["onMouseOver"] = @"this.className ='Action_Hover';";
							tblRow.Attributes["onMouseOut"] = @"this.className ='Action_Selected';";
						}
						else
						{
							tblRow.CssClass = "Action_Normal";
							tblRow.Attributes["onMouseOver"] = @"this.className ='Action_Hover';";
							tblRow.Attributes["onMouseOut"] = @"this.className ='Action_Normal';";
						}
					}
				}
			}

			return defaultFile;
		}

		
		/// <summary>
		/// Created on first use from the main presenter for RunID.
		/// </summary>
		protected IDesignGroupPresenter Presenter
		{
			get { return _presenter ?? (_presenter = PresenterManager.GetMainPresenter(RunID).GetDesignGroupPresenter()); }
		}

		private string GroupName
		{
			get { return Request["Group"]; }
		}

		/// <summary>
		/// A missing or non-numeric RunID gives 0.
		/// </summary>
		private int RunID
		{
			get
			{
				int runID;
				return int.TryParse(Request["RunID"], out runID) ? runID : 0;

			}
		}

		/// <summary>
		/// Not cached: each access re-reads the request and may reload group data. The explicit
		/// ScriptId parameter wins; otherwise, for example, ?RunID=5&amp;Group=g1 resolves through
		/// GetScriptId("g1"); otherwise -1 is returned and logged.
		/// </summary>
		private int ScriptID
		{
			get
			{
				int scriptId;
				if (!String.IsNullOrEmpty(Request["ScriptId"]) && int.TryParse(Request["ScriptId"], out scriptId))
					return scriptId;

				if(RunID > 0 && !string.IsNullOrEmpty(GroupName))
					return GetScriptId(GroupName);

				_logger.Error("ScriptID is null");
				return -1;

			}
		}

		/// <summary>
		/// null when absent or non-integer; in the session key null formats as empty, giving
		/// "ScriptLogicManager_42_".
		/// </summary>
		private int? Version
		{
			get
			{
				int version;
				if (!String.IsNullOrEmpty(Request["Version"]) && int.TryParse(Request["Version"], out version))
					return version;
				return null;
			}
		}

		/// <summary>
		/// Loads the group, then returns its script's ID; a missing group or any exception gives
		/// -1.
		/// </summary>
		private int GetScriptId(string groupName)
		{
			try
			{
				Presenter.GroupsManager.LoadGroupData(groupName);
				IXVEVO.PC.LTOM.Model.Group currGroup = Presenter.GroupsManager.GetGroupDataByName(groupName);
				if (currGroup != null)
					return currGroup.Script.ID;
			}
			catch (Exception ex)
			{
				_logger.ErrorEx("failed GetScriptId({0}), {1}", groupName, ex.Message);
			}
			return -1;

		}

		private ITest Script
		{
			get
			{
				if (_script == null && ScriptID != -1)
				{
					var scriptBL = BLRegistry.Resolve<ITestBL>();
					_script = scriptBL.TryGet(ScriptID);
				}

				return _script;
			}
		}

		/// <summary>
		/// Reused from session across postbacks for the same script and version; Page_Load clears
		/// it on first load so a fresh one is built. Creating it reads Script.Name, so Script must
		/// not be null at that point.
		/// </summary>
		private ScriptLogicManager ScriptLogicManager
		{
			get
			{
				if (_scriptLogicManager == null)
				{
					if (Session[ScriptLogicManagerSessionKey] != null)
						_scriptLogicManager = Session[ScriptLogicManagerSessionKey] as ScriptLogicManager;
					else
						Session[ScriptLogicManagerSessionKey] = _scriptLogicManager = new ScriptLogicManager(ScriptID, TypedSession.ExternalSessionID, Version, false, Script.Name);
				}
				return _scriptLogicManager;
			}
		}

		private string ScriptLogicManagerSessionKey
		{
			get { return string.Format("ScriptLogicManager_{0}_{1}", ScriptID, Version); }
		}

		/// <summary>
		/// Case-insensitive .jmx check, used only to choose the truncation message.
		/// </summary>
		private bool isJMeterScript(string fileName)
		{
			string extension = Path.GetExtension(fileName);
			return extension != null && extension.ToLower().Equals(JMETER_EXTENSION);
		}

		/// <summary>
		/// load code of selected action from file system and adjust it for the div
		/// </summary>
		private void LoadNode(string fileName)
		{
			_logger.Entry("LoadNode");
			if (!string.IsNullOrEmpty(fileName))
			{
				if (ScriptActions.ContainsKey(fileName))
				{
					lblSelectedAction.Text = (ScriptActions[fileName] ?? "");
				}
				else if (IncFiles.ContainsKey(fileName))
				{
					lblSelectedAction.Text = (IncFiles[fileName] ?? "");
				}
				else
				{
					_logger.Error("fileName doesn't exist in collection");
					_logger.Exit("LoadNode");
					return;
				}
				string actionPath = ScriptLogicManager.GetLocalFilePath(fileName);
				if (File.Exists(actionPath))
				{
					FileInfo fileInfo = new FileInfo(actionPath);
					if (!NON_ASCII_FILES_EXTENSIONS.Contains(fileInfo.Extension+";"))
					{
						StringBuilder codeRealized = new StringBuilder();
						// Indentation depth starts at 1. A line containing "}" lowers it before
						// the line is written, and a line containing "{" raises it afterwards, so
						// "} else {" keeps its level. Example: "{" gets one SPACE and depth
						// becomes 2, the next statement gets two, and "}" drops back to one.
						int drill = 1;

						// Reads with the system default encoding unless a byte-order mark says
						// otherwise.
						using (StreamReader sr = new StreamReader(actionPath, Encoding.Default, true))
						{
							string currentLine;

							while ((currentLine = sr.ReadLine()) != null)
							{
								if (currentLine.Contains(@"}"))
									drill -= 1;
								for (int i = 0; i < drill; i++)
								{
									codeRealized.Append(SPACE_TAG);
								}
								codeRealized.Append(BOLD_START_TAG + currentLine + BOLD_END_TAG);
								codeRealized.Append(NEW_LINE_TAG);
								if (currentLine.Contains(@"{"))
									drill += 1;
							}
						}

                        var actionCode = codeRealized.ToString();
						int maxScriptLength;
						// The limit comes from the ScriptViewMaxLength app setting, or 50000 when
						// it is missing or not an integer. It counts the marker words too; longer
						// text is cut to the limit and followed by a message line.
						if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["ScriptViewMaxLength"], out maxScriptLength))
						{
							maxScriptLength = 50000; // default max length
						}
						if (actionCode.Length > maxScriptLength)
						{
							hidCode.Value = actionCode.Substring(0, maxScriptLength);
							if (!isJMeterScript(fileName))
							{
								hidCode.Value += @"""NEW_LINENEW_LINESPACEBOLD_START" +
								                    IXVEVO.PC.Web.UI.UserSite.Properties.Resources.SCRIPT_TOO_LONG +
								                    BOLD_END_TAG;
							}
							else
							{
								hidCode.Value += @"""NEW_LINENEW_LINESPACEBOLD_START" +
								                    IXVEVO.PC.Web.UI.UserSite.Properties.Resources.SCRIPT_TOO_LONG_JMX +
								                    BOLD_END_TAG;
							}

						}
						else
							hidCode.Value = actionCode;
					}
					else
					{
						// Files whose extension is in the list show a message instead of content.
						actionsInfo.Text = Translate("CannotDisplayErrorMsg");
					}

				}
				else
				{
					// The message includes the local path that was looked up.
					actionsInfo.Text = string.Format("{1}: {0}", actionPath, Translate("FileNotFoundErrorMsg"));
				}
			}
			_logger.Exit("LoadNode");
		}

		/// <summary>
		/// Only Close=0 hides the close button; any other value, or none, shows it.
		/// </summary>
		private bool ShowCloseAction
		{
			get
			{

				if (!string.IsNullOrEmpty(Request.QueryString["Close"]) && Request.QueryString["Close"] == "0")
					return false;

				return true;
			}
		}

		#endregion Methods

		protected void btnSaveDescription_OnClick(object sender, EventArgs e)
		{
			SaveScriptDescription();
		}

		/// <summary>
		/// Copies the editor content into Script and saves it through the business layer under
		/// ScriptID.
		/// </summary>
		private void SaveScriptDescription()
		{
			_logger.Entry("SaveScriptDescription");

			Script.Description = ediDescription.Content;
			ITestBL scriptBL = BLRegistry.Resolve<ITestBL>();
			scriptBL.Update(ScriptID, Script);

			_logger.Exit("SaveScriptDescription");
		}

		/// <summary>
		/// HideDescription is parsed as a boolean, case-insensitively; a missing or invalid value
		/// leaves the splitter as the markup sets it.
		/// </summary>
		private void SetDescriptionVisibility()
		{
			bool hideDescription;

			if (Request["HideDescription"] != null && 
				Boolean.TryParse(Request["HideDescription"], out hideDescription))
			{
				DescriptionSplitter.Visible = !hideDescription;
			}
		}

		private void PopulateRelatedTestsGrid()
		{
			RelatedTestsGrid.DataSource = GetRelatedTests();
		}

		/// <summary>
		/// Fetches tests that reference this script through the session's presenter.
		/// </summary>
		private IEnumerable<ITest> GetRelatedTests()
		{
			return TypedSession.iPCPresenter.GetScriptsPresenter().GetTestsRelatedByScriptId(Script.ID);
		}

		/// <summary>
		/// Only data rows are decorated. The Id column's first control is taken as the link, and
		/// its click passes the JavaScript-encoded ID and the Name cell text to RelatedTestIdClick.
		/// Tooltips repeat the full Description and Name text.
		/// </summary>
		protected void RelatedTestsGrid_ItemDataBound(object sender, GridItemEventArgs e)
		{
			if (e.Item is GridDataItem)
			{
				GridDataItem dataItem = (GridDataItem)e.Item;

                var hyperLink = (HyperLink)dataItem["Id"].Controls[0];
				hyperLink.Attributes.Add("onclick", string.Format("RelatedTestIdClick('{0}','{1}');", HttpUtility.JavaScriptStringEncode(hyperLink.Text), HttpUtility.JavaScriptStringEncode(dataItem["Name"].Text)));
				hyperLink.Attributes.Add("style", "cursor:pointer");
				dataItem["Description"].ToolTip = dataItem["Description"].Text;
				dataItem["Name"].ToolTip = dataItem["Name"].Text;
			}
		}
	}
}
