/*
 * Dialog page that collects a comment and checks a load test or a monitor profile out or in
 * through the versioning business layer. The type request value decides which entity and business
 * interface are used. The action value decides between check-out and check-in, and a check-in may
 * keep the entity checked out. Each result handler shows a translated alert when a status fails,
 * then closes the hosting window with a status, an entity ID and a refresh flag.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Data.Fetchers;
using IXVEVO.PC.Web.Exceptions;
using IXVEVO.PC.Web.UI.UserSite.MonitorProfiles;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class VersioningComments : ManageLoadTestBase {
        protected int _entityId;
        private int? _version;
        private string _action;
        private string _type;
        private bool _refreshTree;
        private bool _refreshResourceTree;

        #region Constants

        private const string REQUEST_MONITOR_PROFILE_TYPE = "MonitorProfile";

        #endregion

        #region Event handlers

        protected void Page_Load(object sender, EventArgs e) {
            // Disabling the button in the browser stops its normal submit, so the postback is
            // raised explicitly; this keeps a second click from submitting twice.
            btnOk.Attributes.Add("onclick", "this.disabled=true;" + Page.ClientScript.GetPostBackEventReference(btnOk, ""));

            bool.TryParse(Request["refreshTestPlan"], out _refreshTree);
            bool.TryParse(Request["refreshResourceTree"], out _refreshResourceTree);
            _action = Request["action"];
            _type = Request["type"];
            // For monitor profiles the ID comes from the resourceId value or, failing that, the
            // profile ID kept in session; otherwise the current load test is used with an optional
            // version.
            if (_type == REQUEST_MONITOR_PROFILE_TYPE) {
                string resourceId = Request["resourceId"];
                if (resourceId == null) {
                    resourceId = MonitorProfileSessionStorage.GetSessionParam(Session, "ProfileId");
                }
                _entityId = Convert.ToInt32(resourceId);
            } else {
                _entityId = LoadTestObject.LT.ID;
                if (Request["version"] != null) {
                    _version = int.Parse(Request["version"]);
                }
            }
            if (_action.Equals("CheckIn")) {
                chkKeepCheckOut.Visible = true;
                if (!IsPostBack) {
                    if (_type == REQUEST_MONITOR_PROFILE_TYPE) {
                        object profile = Session["MonitorProfileEntity"];
                        if (profile != null) {
                            // On first load a check-in starts from the comments stored on the
                            // session's profile, while a check-in for a test starts empty.
                            txtComments.Text = ((IXVEVO.PC.LTOM.Model.MonitorProfile)profile).VcComments;
                        }
                    } else {
                        txtComments.Text = string.Empty;
                    }
                }
            }
            Page.Title = base.Translate(_action);
            txtComments.Focus();
        }

        protected void btnOk_Click(object sender, EventArgs e) {
            IVersionedEntityBL ieVersioned;
            if (_type == REQUEST_MONITOR_PROFILE_TYPE) {
                ieVersioned = BLRegistry.Resolve<IResourceBL>();
            } else {
                ieVersioned = BLRegistry.Resolve<ITestBL>();
            }

            // Any action other than CheckOut is treated as a check-in.
            if (_action.Equals("CheckOut")) {
                CheckOutResult result = ieVersioned.CheckOut(_entityId, txtComments.Text, _version);
                HandleResult(result);
            } else {
                if (chkKeepCheckOut.Checked) {
                    CheckInKeepOutResult result = ieVersioned.CheckInKeepOut(_entityId, txtComments.Text);
                    HandleResult(result);
                } else {
                    CheckInResult result = ieVersioned.CheckIn(_entityId, txtComments.Text);
                    HandleResult(result);
                }
            }
        }

        #endregion

        #region Private methods

        private void HandleResult(CheckOutResult result) {
            bool refreshTree = true;
            // The status sent back is the Success name in every case; only the refresh flag, false
            // after a failed check-out, carries the outcome.
            if (result.Status != CheckOutStatus.Success) {
                DisplayErrorMessage(Enum.GetName(typeof(CheckOutStatus), result.Status));
                refreshTree = false;
            }
            CallReturnFunction(Enum.GetName(typeof(CheckOutStatus), CheckOutStatus.Success), refreshTree);
        }

        private void HandleResult(CheckInResult result) {
            if (result.Status != CheckInStatus.Success) {
                DisplayErrorMessage(Enum.GetName(typeof(CheckInStatus), result.Status));
            }
            // Check-in asks for a refresh whether or not it succeeded.
            CallReturnFunction(Enum.GetName(typeof(CheckInStatus), CheckInStatus.Success), true);
        }

        private void HandleResult(CheckInKeepOutResult result) {
            // The check-out status is reported only when the check-in part succeeded.
            if (result.CheckInResult.Status == CheckInStatus.Success) {
                if (result.CheckOutResult.Status != CheckOutStatus.Success) {
                    DisplayErrorMessage(Enum.GetName(typeof(CheckOutStatus), result.CheckOutResult.Status));
                }
            } else {
                DisplayErrorMessage(Enum.GetName(typeof(CheckInStatus), result.CheckInResult.Status));
            }
            CallReturnFunction(Enum.GetName(typeof(CheckInStatus), CheckInStatus.Success), true);
        }

        #region Error handling

        private void DisplayErrorMessage(string errorKey) {
            // The status name is the translation key, with the translated entity type passed as
            // its format argument.
            string error = base.Translate(errorKey, new object[] { GetEntityTypeStr() });

            // A new GUID key keeps each alert from being ignored as a duplicate of another script
            // registered under the same key.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", error), true);
        }

        private string GetEntityTypeStr() {
            if ((_type != null) && (_type.Equals(REQUEST_MONITOR_PROFILE_TYPE))) {
                return base.Translate("MonitorEntity");
            }
            return base.Translate("TestEntity");
        }

        #endregion

        private void CallReturnFunction(string status, bool refresh) {
            // The monitor profiles fetcher is refreshed when the caller passed
            // refreshResourceTree.
            if (_refreshResourceTree) {
                MonitorProfilesFetcher fetcher = new MonitorProfilesFetcher();
                fetcher.Refresh();
            }

            // Produces, for example, {'status':'Success','entityId':'42','refresh':'True'}, since
            // a bool formats as True or False.
            string result = String.Format("{{'status':'{0}','entityId':'{1}','refresh':'{2}'}}", status, _entityId, refresh);
            // Closes the RadWindow hosting the page if there is one; otherwise it calls close on
            // the parent window's $scope.
            string script = "if (GetRadWindow()) { GetRadWindow().Close(" + result + "); } else if (window.parent.$scope) { window.parent.$scope.close(" + result + "); }";
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }

        #endregion
    }
}
