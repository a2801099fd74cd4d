using IXVEVO.PC.Security.SSO;
using System;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
  public class STLauncher : PageBase {
    /// <summary>
    /// Injects a client function that returns the service-test launch link. The values are put into
    /// the script literal with JavaScript string escaping.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e) {
      var appContext = AppContext.Current;
      var stUrl = string.Format("function GetSTUrl() {{ return stUrl = 'ServiceTest://{0}?domain={1}&project={2}&username={3}&testid={4}'}}", 
        HttpUtility.JavaScriptStringEncode(appContext.UriPrefix),
        HttpUtility.JavaScriptStringEncode(appContext.Domain),
        HttpUtility.JavaScriptStringEncode(appContext.Project),
        HttpUtility.JavaScriptStringEncode(appContext.UserName),
        TestId);
      // A fresh GUID key keeps this block from being deduplicated against other registrations.
      // Passing true makes ScriptManager add the script tags.
      System.Web.UI.ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), stUrl, true);
    }

    protected void Page_Load(object sender, EventArgs e) {
      
    }

    /// <summary>
    /// Prefers the request's "testid" and falls back to the referrer's query string. A missing or
    /// non-numeric ID yields 0, and the value is an int, so it needs no escaping in the script.
    /// </summary>
    private int TestId {
      get {
        string id = null;
        if (Request.QueryString["testid"] != null) {
          id = Request.QueryString["testid"];
        } else if (Request.UrlReferrer != null) {
          id = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["testid"];
        }
        int testId;
        int.TryParse(id, out testId);
        return testId;
      }
    }
  }
}
