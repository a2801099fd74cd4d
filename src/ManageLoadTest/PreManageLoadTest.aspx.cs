/*
 * Loads a load test's design data and redirects to the page that edits it. It also records client
 * container and graph sizes in session state. Page_Load registers client scripts and sets the body
 * onload call to initContainerSize. SetContainerSize and SetGraphWidth are static page methods
 * that turn client sizes into graph dimensions and keep them in session. The load and reload
 * buttons share one click handler, which picks a loading mode by CommandName, applies edit
 * privileges and redirects with the test ID, read-only flag and StartRun value carried forward.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.LoadTest.Api;
using IXVEVO.PC.Web.LoadTest.Session;
using IXVEVO.PC.RTS;
using IXVEVO.PC.Activation;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Session;
using IXVEVO.PC.Common;
using IXVEVO.PC.Hosts;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
  public class PreManageLoadTest : ManageLoadTestBase {
    protected System.Web.UI.WebControls.Button btnLoadData;
    protected System.Web.UI.WebControls.Button btnReloadData;
    private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PreManageLoadTest));

    /// <summary>
    /// Returns -1 when "version" is absent or empty. Request["version"] searches the query string,
    /// form, cookies and server variables, and a non-numeric value makes Convert.ToInt32 throw.
    /// </summary>
    private int TestVersion {
      get {
        int version = -1;
        if (!String.IsNullOrEmpty(Request["version"])) {
          version = Convert.ToInt32(Request["version"]);
        }
        return version;
      }
    }

    /// <summary>
    /// Boolean.Parse accepts only "true" or "false" in any case, so any other isPreview value
    /// throws rather than falling back to false.
    /// </summary>
    private bool IsPreview {
      get {
        bool isPreview = false;
        if (Request.QueryString["isPreview"] != null) {
          isPreview = Boolean.Parse(Request.QueryString["isPreview"]);
        }
        return isPreview;
      }
    }

    /// <summary>
    /// Missing or unparsable StartRun values give false, so the redirect always carries an explicit
    /// True or False.
    /// </summary>
    private bool StartRun {
      get {
        bool startRun = false;
        try {
          if (Request.QueryString["StartRun"] != null) {
            Boolean.TryParse(Request.QueryString["StartRun"], out startRun);
          }
        }
        catch (Exception) {
          return false;
        }
        return startRun;
      }
    }

    protected void Page_Load(object sender, EventArgs e) {
      PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl(@"~/ManageLoadTest/ManageGeneral.js"));
      PageHeaderManager.RegisterJavascriptInclude(this, @"Workload.aspx.js", ResolveUrl(@"~/ManageLoadTest/Workload/Workload.aspx.js"));

      // Both branches cast the master to CleanAjaxTemplate, so this page only works under that
      // master; otherwise an InvalidCastException is thrown.
      if (IsPreview) {
        //the Scenario preview should fit to graph size
        ((IXVEVO.PC.Web.UI.UserSite.Templates.CleanAjaxTemplate)Master).Body.Attributes["onload"] = "initContainerSize(true);";
      } else {
        ((IXVEVO.PC.Web.UI.UserSite.Templates.CleanAjaxTemplate)Master).Body.Attributes["onload"] = "initContainerSize();";
      }
    }

    /// <summary>
    /// Stores the container size as given and derives the graph size from it. For width "1000" and
    /// height "800": graphWidth = 1000 * 0.6 - 20 = 580 (a double) and graphHeight = 800 / 2 - 145
    /// = 255 (integer division). Widths or heights of 5 or less are replaced by the dashboard
    /// presenter's client size. A non-numeric value throws inside the try, so session is left
    /// unchanged and only an error is logged.
    /// </summary>
    [WebMethod]
    public static void SetContainerSize(string width, string height) {
      try {
        if (Int32.Parse(width) <= 5 || Int32.Parse(height) <= 5) {
          // Logs the graph sizes already in session, before they are overwritten below.
          _logger.Info(string.Format("invalid values recived for keep current values: graphWidth[{0}],graphHeight[{1}]",
            HttpContext.Current.Session["graphWidth"], HttpContext.Current.Session["graphHeight"]));
          width = TypedSession.iPCPresenter.GetDashboardPresenter().ClientWidth.ToString();
          height = TypedSession.iPCPresenter.GetDashboardPresenter().ClientHeight.ToString();
        }  
        
        HttpContext.Current.Session["schedulerContainerWidth"] = width;
        HttpContext.Current.Session["schedulerContainerHeight"] = height;
        HttpContext.Current.Session["graphWidth"] = ((Int32.Parse(width) * 0.6 - 20));
        HttpContext.Current.Session["graphHeight"] = (Int32.Parse(height) / 2 - 145);
        _logger.Info(string.Format("After Init Graph Size: graphWidth[{0}],graphHeight[{1}]",
            HttpContext.Current.Session["graphWidth"], HttpContext.Current.Session["graphHeight"]));
      } catch (Exception e) {
        _logger.Error("Error to init container size and graph width, Scheduler UI may be corrapted", e);
      }
    }

    /// <summary>
    /// Unlike SetContainerSize, this stores the value as a string. A non-numeric input leaves
    /// iWidth at 0, which triggers the fallback: for a client width of 1000 that is 1000 * 0.6 - 20
    /// = 580.
    /// </summary>
    [WebMethod]
    public static void SetGraphWidth(string graphWidth) {
      //remove 20 for right margin
      int iWidth;
      Int32.TryParse(graphWidth, out iWidth);
      if (iWidth < 5) {
        //invalid value
        graphWidth = (TypedSession.iPCPresenter.GetDashboardPresenter().ClientWidth * 0.6 - 20).ToString();
      }
      HttpContext.Current.Session["graphWidth"] = graphWidth;
    }

    protected void btnLoadData_Click(Object sender, EventArgs e) {
      var btn = (Button)sender;
      // A missing testID becomes 0 through Convert.ToInt32, and a non-numeric one throws.
      var testID = Convert.ToInt32(Request["testID"]);
      // pageName falls back to Management.aspx unless it passes IsLocalPageUrl, which keeps the
      // redirect target relative.
      var pageName = string.IsNullOrEmpty(Request["pageName"]) || !IsLocalPageUrl(Request["pageName"]) ? "Management.aspx" : Request["pageName"];
      var readOnly = string.IsNullOrEmpty(Request["readOnly"]) ? String.Empty : Request["readOnly"];

      DesignLoadTest loadData = null;

      // An unrecognized CommandName leaves loadData null, but privileges are still set and the
      // redirect still happens.
      switch (btn.CommandName) {
        case "btnLoadDataClick":
          // Load discards the cached presenter and passes true, while Reload keeps the presenter
          // and passes false.
          RemovePresenter(testID);
          loadData = DesignLoadTestManager.GetDesignLoadTest(testID, TestVersion, true);
          if (!pageName.Equals("Management.aspx")) {
            // This sets the tab on the object returned by the single-argument lookup. loadData's
            // tab is then set to "workload" below.
            DesignLoadTestManager.GetDesignLoadTest(testID).ActiveTab = "general";
          }
          break;
        case "btnReloadDataClick":
          loadData = DesignLoadTestManager.GetDesignLoadTest(testID, TestVersion, false);
          break;
      }
      if (loadData != null) {
        loadData.ActiveTab = "workload";
      }

      SetLoadTestPrivilege();

      // Example: pageName Management.aspx, testID 12, no readOnly and StartRun false give
      // "Management.aspx?testID=12&StartRun=False".
      var responsePageUrl = string.IsNullOrEmpty(readOnly)
                                ? string.Format("{0}?testID={1}&StartRun={2}", pageName, testID, StartRun)
                                : string.Format("{0}?testID={1}&readOnly={2}&StartRun={3}", pageName, testID, readOnly, StartRun);

      // Passing true ends the response at this point, so no later page processing runs.
      Response.Redirect(responsePageUrl, true);
    }

    /// <summary>
    /// Accepts only well-formed relative URIs. It also rejects strings starting with "//", "\" or
    /// "/\", which a browser could resolve to another host.
    /// </summary>
    private static bool IsLocalPageUrl(string url) {
      if (!Uri.IsWellFormedUriString(url, UriKind.Relative)) {
        return false;
      }
      return !(url.StartsWith("//") || url.StartsWith("\\") || url.StartsWith("/\\"));
    }

    private void SetLoadTestPrivilege() {
      var authorizationManager = BLRegistry.Resolve<IAuthorizationManager>();

      // Script editing is always allowed here. Read-only depends only on the user's Edit
      // permission on "Test".
      LoadTestObject.GroupsData.IsLoggedUserCanEditScript = true;
      LoadTestObject.IsReadOnly = !authorizationManager.IsAuthorized("Test", PermissionTypes.Edit);
    }
  }
}
