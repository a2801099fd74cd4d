/*
 * Renders the action bar of the load test design page and handles its save, save-and-run,
 * undo-checkout and refresh actions. Page_Load sets button visibility from versioning state and
 * permissions and shows the last operation result. On a first load with StartRun=true in the query
 * string, it also queues a script that opens a run dialog, chosen by IsAbleToRunTest, the
 * controller host type and the number of test instances. SaveAndRunLoadTest_Click calls
 * SaveLoadTest_Click first when the hidden save flag is set, and stops if that save threw, which
 * it learns from the per-request _saveFailed field. Status messages go through
 * UpdateLoadTestUIStatus, which also clears the client's change flag. Two static web methods lock
 * the design test and report whether it can be locked.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Attributes;
using IXVEVO.PC.BL.Credential;
using IXVEVO.PC.BL.Credential.Collection;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.LT.Design.Model;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using IXVEVO.PC.Licenses;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Services.Reporting.Contract;
using IXVEVO.PC.Web.Helpers;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.LoadTest.CollationStrategy.BL;
using IXVEVO.PC.Web.LoadTest.TestSet.BL;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Filters.Criteria;
using IXVEVO.PC.Web.Presentation.Filters.Criteria.Impl.Lab;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Data;
using IXVEVO.PC.Web.UI.UserSite.Templates;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
	/// <summary>
	/// Reads the load test being edited through LoadTestObject and acts on it through Presenter and
	/// TypedSession.
	/// </summary>
	public class Actions : ManageLoadTestBase
	{
		/// <summary>String of the class of the Db-drive box error table.</summary>
		private const string TBL_STYLE = "table-status";

		/// <summary>
		/// Added to TBL_STYLE when a result succeeded but is not valid, so the status table carries
		/// both classes.
		/// </summary>
		private const string TBL_STYLE_WARNING = "table-status-warning";

		/// <summary>Script which will be used when the workload is reloaded.</summary>
		private const string JS_RELOAD_WORKLOAD = "Actions_ReloadWorkload('{0}')";

		private static ILTLogger _logger = LTLogger.GetLogger(typeof(Actions));
		/// <summary>
		/// Status image paths picked by GetStyleForImageAndLabel.
		/// </summary>
		private string INFO_IMG_PATH = ConstImages.INFO_IMAGE;
		private string ERROR_IMG_PATH = ConstImages.ERROR_IMAGE;
		private string WARN_IMG_PATH = ConstImages.WARNING_IMAGE;

		/// <summary>
		/// Query value for the CanNotStartTest dialog, set by IsAbleToRunTest only when it returns
		/// false: 3 for a Docker test that is versioned but not checked out, 1 when collation is
		/// enforced without collate permission, 2 when analysis is enforced without analyze
		/// permission.
		/// </summary>
		private int _reason;

		/// <summary>Set when saving the design load test threw during this request.</summary>
		private bool _saveFailed;

		protected UpdatePanel actionsPanel;
		protected Table tblStatus;
		protected Image imgStatus;
		protected Label lblStatus;
		protected AuthorizationButton btnCheckout;
		protected AuthorizationButton btnCheckin;
		protected AuthorizationButton btnUndoCheckout;
		protected AuthorizationButton btnSaveAndRun;
		protected AuthorizationButton btnSave;
		protected Button btnClose;
		/// <summary>
		/// hidDoSave equal to "1" makes save-and-run save first, and hidIsChangeWasMade is reset to
		/// "0" after every status update.
		/// </summary>
		protected HiddenField hidDoSave;
		protected HiddenField hidIsChangeWasMade;
		protected HiddenField hidSchedulerSavedSuccessfully;
		/// <summary>
		/// hidLoadtestExist and hidLoadtestId are written on every request for the client script to
		/// read.
		/// </summary>
		protected HiddenField hidLoadtestExist;
		protected HiddenField hidLoadtestId;
		protected Button btnRefresh;
		protected Button SaveLT;
		protected Button SaveAndRunLT;

		/// <summary>
		/// True only when the StartRun query value parses as a boolean true; a missing or
		/// unparsable value gives false.
		/// </summary>
		private bool StartRun
		{
			get
			{
				bool t = false;
				try
				{
					if (Request.QueryString["StartRun"] != null)
						bool.TryParse(Request.QueryString["StartRun"], out t);
				}
				catch (Exception)
				{
					return false;
				}
				return t;
			}
		}

        /// <summary>
        /// Runs after the click handlers, so the existence flag reflects any save done during this
        /// request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            hidLoadtestExist.Value = LoadTestObject.LT.IsLTExists.ToString();
        }

		protected void Page_Load(object sender, EventArgs e)
		{
			// Turns off the loader only when the master page is a CleanAjaxTemplate; other masters
			// are left unchanged.
			var page = Page.Master as CleanAjaxTemplate;
			if (page != null)
			{
				page.LoaderDisabled = true;
			}

			CurrentMaster.Body.Style.Add("margin-top", "0px");
			CurrentMaster.Body.Style.Add("padding-left", "0px");
			CurrentMaster.Body.Style.Add("padding-right", "0px");
			CurrentMaster.Body.Style.Add("padding-top", "0px");
			CurrentMaster.Body.Style.Add("padding-bottom", "0px");

			PageHeaderManager.RegisterJavascriptInclude(Page, "List.min.js",        ResolveUrl("~/JS/List.min.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js",   ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "Actions.aspx.js",    ResolveUrl("~/ManageLoadTest/Actions.aspx.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

			// Hooks key code 112 (F1) to ShowHelp and chains any existing document.onkeydown
			// handler instead of replacing it; the chained call passes no event, so HelpComand
			// falls back to window.event.
			Page.ClientScript.RegisterStartupScript(GetType(), "f1Help",
					string.Format(@"function HelpComand(e) {{
            var event = e || window.event;
            if(event){{
                var key = event.keyCode;
                if (key==112) {{   
                   document.onhelp = function() {{ return false; }};
		           window.onhelp = function() {{ return false; }};
		           if(event.stopPropagation)                
			            event.stopPropagation();        
                   if(event.preventDefault)                
			            event.preventDefault();              
                   ShowHelp({0});   
                }}
            }}
        }};
        if(document.onkeydown)
        {{
	        var temp=document.onkeydown;
	        document.onkeydown=function(){{
                if (temp) 
                {{
                    temp();
                }}
                HelpComand();
            }}
        }}
        else
        {{
	        document.onkeydown=HelpComand;
        }}", "0"), true);

			// The argument formatted into the F1 script is ignored here; help always goes to
			// Actions_ShowHelp.
			Page.ClientScript.RegisterStartupScript(GetType(), "showHelp", "function ShowHelp(temp){Actions_ShowHelp();}", true);

			// Runs on postbacks too, so button visibility follows the checkout state after every
			// action.
			SetButtonsState();

			if (!IsPostBack)
			{
				// Only on first load; on postbacks the click handlers set the status instead.
				UpdateLoadTestUIStatus(LoadTestObject.OperationResult);

				SetCloseButtonsState();

				if (StartRun)
				{
					string script;

					// The instance count picks the dialog: with exactly one instance, StartRun
					// opens directly for it; otherwise PreStartRun lets the user choose. Docker
					// controllers add ProvisionDocker=true to either URL.
					IList<ITestInstance> instancesList =
						TypedSession.iPCPresenter.GetTestSetPresenter().GetAllLoadTestInstances(LoadTestObject.LoadTestID);

					if (!IsAbleToRunTest())
					{
						// _reason was set by the IsAbleToRunTest call just above.
						script = "$(document).ready(function() {" +
							"openRadWindow('/loadtest/PCWeb/Dialogs/CanNotStartTest.aspx?reason=" + _reason +
							"', 'StartRun', 500, 230, false, false, onCloseStartRun);});";
					}
					else if (LoadTestObject.LT.Controller.GetHostType() == HostType.Docker)
					{
						if (instancesList.Count != 1)
						{
							script = "$(document).ready(function() {" +
								"openRadWindow('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?ProvisionDocker=true&loadTestId=" +
								LoadTestObject.LoadTestID + "', 'StartRun', 750, 500, false, false, onClosePreStartRunDialog);});";
						}
						else
						{
							int instanceId = instancesList[0].Id;
							script = "$(document).ready(function() {" +
								"openRadWindow('/loadtest/PCWeb/Dialogs/StartRun.aspx?ProvisionDocker=true&ShowInstance=true&id=" + instanceId +
								"&loadTestId=" + LoadTestObject.LoadTestID + "', 'StartRun', 750, 680, false, false, onCloseStartRun);});";
						}
					}
					else
					{
						if (instancesList.Count == 1)
						{
							int instanceId = instancesList[0].Id;
							script = "$(document).ready(function() {" +
								"openRadWindow('/loadtest/PCWeb/Dialogs/StartRun.aspx?ShowInstance=true&id=" + instanceId +
								"&loadTestId=" + LoadTestObject.LoadTestID + "', 'StartRun', 750, 680, false, false, onCloseStartRun);});";
						}
						else
						{
							script = "$(document).ready(function() {" +
								"openRadWindow('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?loadTestId=" + LoadTestObject.LoadTestID +
								"', 'StartRun', 750, 500, false, false, onClosePreStartRunDialog);});";
						}
					}

					// A fresh GUID key on each call keeps repeated registrations from being merged
					// under one key.
					ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), script, true);
				}
			}

			// isReadOnly is emitted as 1 or 0 for the client script.
			hidLoadtestId.Value = LoadTestObject.LoadTestID.ToString();
			ScriptManager.RegisterStartupScript(Page.Page, Page.GetType(), Guid.NewGuid().ToString(),
												string.Format("var isReadOnly = {0};",
															  Convert.ToInt32(LoadTestObject.IsReadOnly)), true);
		}

		/// <summary>
		/// Re-renders the update panel with what Page_Load set on this postback, such as button
		/// visibility.
		/// </summary>
		protected void btnRefresh_Click(object sender, EventArgs e)
		{
			actionsPanel.Update();
		}

		/// <summary>
		/// Saves the workload through the presenter, copies SLA data into the LTOM, then saves the
		/// design load test, so SLA changes are already in the LTOM when the design save runs.
		/// </summary>
		protected void SaveLoadTest_Click(object sender, EventArgs e)
		{
			if (Presenter != null)
			{
                Presenter.GetWorkloadPresenter().Save();
			}
			else
			{
				_logger.Error("Save action could not be done, no presenter in session");
			}

			//Update the LTOM's sla property with the updated data coming from api's model. 
			LoadTestObject.SLA.UpdateLTOM(LoadTestObject, TypedSession.ExternalSessionID);

            //a failure to save the design load test is logged and shown as an error status
		    try
		    {
		        // Exceptions here stop the save, and their message is shown as an error status.
		        Presenter.SaveDesignLoadTest(null);
		    }
		    catch (Exception ex)
		    {
		        // Setting _saveFailed stops SaveAndRunLoadTest_Click from opening a run dialog;
		        // the exception text is shown as a native string rather than looked up as a
		        // resource key.
		        _logger.Error("Save of the design load test failed: " + ex);
		        _saveFailed = true;
		        Session["Error"] = ex;
		        UpdateLoadTestUIStatus(
		            new DesignLoadTestManager.Result { IsContainsMessages = true, IsSuccess = false, IsValid = false, Message = ex.Message }, true);
		        return;
                    
		    }
			
			// Here the message is a resource key, translated inside UpdateLoadTestUIStatus.
			UpdateLoadTestUIStatus(LoadTestObject.OperationResult);

			// Only a thrown exception stops save-and-run; a reported failure just stores its
			// exception in Session["Error"].
			if (!LoadTestObject.OperationResult.IsSuccess)
			{
				Session["Error"] = LoadTestObject.OperationResult.Exception;
			}
		}

		/// <summary>
		/// Chooses dialogs the same way as the StartRun path in Page_Load, but only the Docker
		/// scripts wait for document.ready. The single-instance non-Docker dialog is 500 high when
		/// window.top.innerHeight is below 800 and 600 otherwise; for example, 700 gives 500.
		/// </summary>
		protected void SaveAndRunLoadTest_Click(object sender, EventArgs e)
		{
			if (hidDoSave.Value == "1")
			{
				SaveLoadTest_Click(sender, e);
				if (_saveFailed)
					return;
			}

			string script;

			IList<ITestInstance> instancesList = 
						TypedSession.iPCPresenter.GetTestSetPresenter().GetAllLoadTestInstances(LoadTestObject.LoadTestID);

            if (!IsAbleToRunTest())
            {
                script = string.Format(
                    "openRadWindow('/loadtest/PCWeb/Dialogs/CanNotStartTest.aspx?reason={0}', 'StartRun', 500, 230, false, false, onCloseStartRun);", _reason);
            }
            else if (LoadTestObject.LT.Controller.GetHostType() == HostType.Docker)
            {
                if (instancesList.Count != 1)
                {
                    script = "$(document).ready(function() {" +
                             "openRadWindow('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?ProvisionDocker=true&loadTestId=" +
                             LoadTestObject.LoadTestID +
                             "', 'StartRun', 750, 500, false, false, onClosePreStartRunDialog);});";
                }
                else
                {
                    int instanceId = instancesList[0].Id;
                    script = "$(document).ready(function() {" +
                             "openRadWindow('/loadtest/PCWeb/Dialogs/StartRun.aspx?ProvisionDocker=true&ShowInstance=true&id=" + instanceId +
                             "&loadTestId=" + LoadTestObject.LoadTestID + "', 'StartRun', 750, 680, false, false, onCloseStartRun);});";
                }
            }
            else 
            {
                if (instancesList.Count == 1)
                {
                    int instanceId = instancesList[0].Id;
                    script =
                        string.Format("openRadWindow('/loadtest/PCWeb/Dialogs/StartRun.aspx?ShowInstance=true&id={0}&loadTestId={1}', 'StartRun', 750, window.top.innerHeight<800?500:600, false, false, onCloseStartRun);",
                            instanceId, LoadTestObject.LoadTestID);
                }
                else
                {
                    script = string.Format("openRadWindow('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?loadTestId={0}', 'StartRun', 750, 500, false, false, onClosePreStartRunDialog);", LoadTestObject.LoadTestID);
                }
            }

			ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), script, true);
		}

		/// <summary>
		/// Returns false and sets _reason when the test may not be started; every other path
		/// returns true and leaves _reason unchanged.
		/// </summary>
		private bool IsAbleToRunTest()
		{
			// A Docker run of a versioned test requires that the test is checked out.
			if (LoadTestObject.LT.Controller.GetHostType() == HostType.Docker 
					&& VcHelper.IsVersioned(LoadTestObject.LT)
					&& !VcHelper.IsCheckedOut(LoadTestObject.LT))
			{
				_reason = 3;
				return false;
			}

			//Check if the collation policy is not to be enforced
			ControlerOptions controlerOptions = new ControlerOptions(TypedSession.ExternalSessionID);

			// Without a General:PostRunAction option there is no policy to enforce, so running is
			// allowed.
			if (controlerOptions.Data.ContainsKey("General") == false || controlerOptions.Data["General"].ContainsKey("General:PostRunAction") == false)
				return true;
			
			String postRunAction = controlerOptions.Data["General"]["General:PostRunAction"];
			// Any value other than the two checked below also allows running.
			if (postRunAction == "No Enforcement")
				return true;

			if (postRunAction == "Collate results" && TypedSession.iPCPresenter.GetRunsPresenter().Permissions.IsAllowCollateResults == false)
			{
				_reason = 1;
				return false;
			}

			if (postRunAction == "Collate and analyse results" && TypedSession.iPCPresenter.GetRunsPresenter().Permissions.IsAllowAnalyzeResults == false)
			{
				_reason = 2;
				return false;
			}

			return true;
		}

		/// <summary>
		/// A null or empty message leaves the label and image unchanged. With
		/// resultMessageIsNativeString true the text is shown as is; otherwise it is looked up as a
		/// resource key.
		/// </summary>
		private void UpdateLoadTestUIStatus(DesignLoadTestManager.Result result, bool resultMessageIsNativeString = false)
		{
            if (!string.IsNullOrEmpty(result.Message))
            {
                lblStatus.Text = resultMessageIsNativeString
                    ? result.Message
                    : LTResourceManager.Instance[result.Message];

                string imagePath;
                string tableCSS;
                GetStyleForImageAndLabel(result, out imagePath, out tableCSS);
                imgStatus.ImageUrl = imagePath;
                tblStatus.CssClass = tableCSS;
                imgStatus.Visible = true;
            }

		    // Runs even when there is no message, so the change flag is always cleared and the
		    // panel refreshed.
		    hidIsChangeWasMade.Value = "0";

			actionsPanel.Update();
		}

		/// <summary>
		/// Success and valid gives the info image with the base style; success but not valid gives
		/// the error image with the warning class added; failure gives the error image with the
		/// base style.
		/// </summary>
		private void GetStyleForImageAndLabel(DesignLoadTestManager.Result result, out string imagePath, out string tableCSS)
		{
			if (result.IsSuccess)
			{
				if (result.IsValid)
				{
					imagePath = INFO_IMG_PATH;
					tableCSS = TBL_STYLE; 
				}
				else
				{
					imagePath = ERROR_IMG_PATH;  
					tableCSS = TBL_STYLE + " " + TBL_STYLE_WARNING;
				}
			}
			else
			{
				imagePath = ERROR_IMG_PATH;
				tableCSS = TBL_STYLE;
			}
		}

        /// <summary>
        /// set buttons states
        /// </summary>
        private void SetButtonsState()
        {
            // Versioning buttons go first, since that step may also set a status message.
            SetVersioningButtonsState();

            btnSave.Visible = !LoadTestObject.IsReadOnly;
            // Save-and-run also needs run permission from the test set presenter.
            btnSaveAndRun.Visible = !LoadTestObject.IsReadOnly && TypedSession.iPCPresenter.GetTestSetPresenter().Permissions.IsAllowRunTest;
        }

		/// <summary>
		/// set versioning buttons states
		/// </summary>
		private void SetVersioningButtonsState()
		{
			// Hide all versioning buttons on startup screen
			btnCheckout.Visible = false;
			btnUndoCheckout.Visible = false;
			btnCheckin.Visible = false;

            // Versioning buttons appear only for versioned tests that are not read-only. Checked
            // out by the current user shows undo and check-in; checked out by someone else shows
            // none and an info status naming that user; not checked out shows check-out.
            if (VcHelper.IsVersioned(LoadTestObject.LT) && !LoadTestObject.IsReadOnly)
            {
                if (VcHelper.IsCheckedOutBy(LoadTestObject.LT, AppContext.Current.UserName))
                {
                    btnUndoCheckout.Visible = true;
                    btnCheckin.Visible = true;
                }
                else if (VcHelper.IsCheckedOut(LoadTestObject.LT))
                {
                    btnCheckout.Visible = false;

                    var checkOutDisclaimer = string.Format(Translate("LtMessageTemplateTestCheckedOutBy"),
                        LoadTestObject.LT.VcUserName);
                    UpdateLoadTestUIStatus(
                        new DesignLoadTestManager.Result { IsContainsMessages = true, IsSuccess = true, IsValid = true, Message = checkOutDisclaimer }, true);
                }
                else
                {
                    btnCheckout.Visible = true;
                }
            }
		}

		private void SetCloseButtonsState()
		{
			// Actions_Close gets 1, asking for save confirmation, when IsLoginToiPC is true, and 0
			// otherwise.
			int showSaveConfirmation = this.IsLoginToiPC ? 1 : 0;
			btnClose.OnClientClick = string.Format("Actions_Close({0});return false;", showSaveConfirmation);
		}

		[WebMethod]
		public static string Lock(int testID)
		{
			// Locks the design test, and when the lock is held, whether newly taken or already
			// held, marks the workload presenter for that test id in session as locked; the result
			// is returned as JSON.
			LockUIResult result = Presenter.LockDesignLoadTest(DesignLoadTestManager.GetDesignLoadTest(testID));
			// A null entry for this test id skips the marking, but the lock result is still
			// returned.
			Presenter testPresenter = TypedSession.DLTPresenters[testID];
			if (testPresenter != null)
			{
				if (result.Status == LockUIResult.OperationStatus.LOCKED || result.Status == LockUIResult.OperationStatus.ALREADY_LOCKED)
					testPresenter.GetWorkloadPresenter().IsLocked = true;
			}

			return JSONHelper.ToJSON(result);
		}

		[WebMethod]
		public static bool IsLockable(int testId)
		{
			return Presenter.IsLockable(DesignLoadTestManager.GetDesignLoadTest(testId));
		}

		/// <summary>
		/// Undoes the checkout through the test BL, then a startup script asks the client to reload
		/// the workload for this test id.
		/// </summary>
		protected void btnUndoCheckOut_Click(object sender, EventArgs e)
		{
			//perform undo checkout on load test 
			int testId = LoadTestObject.LT.ID;
			((IVersionedEntityBL)BLRegistry.Resolve<ITestBL>()).UndoCheckOut(testId);

			//reload data
			string script = string.Format(JS_RELOAD_WORKLOAD, testId);
			ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script, true);
		}
	}
}
