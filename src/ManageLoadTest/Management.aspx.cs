/*
 * Hosts load test management: sets the page title from the test's name, resolves the test ID from
 * the query string or the referrer, and exposes a page method that unlocks a test's design. A
 * missing or invalid ID resolves to 0.
 */
using System;
using System.Web.Services;
using System.Web.UI;
using IXVEVO.PC.Common;
using System.Web;
using Telerik.Web.UI;
using IXVEVO.PC.LT.Design.Presentation;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using IXVEVO.PC.Web.LoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Management : PageBase
    {
        protected RadWindowManager RadWindowManagerDLT;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));

                // Any failure, such as an unknown test ID, is swallowed so the page still loads
                // with its default title.
                string testName = DesignLoadTestManager.GetDesignLoadTest(TestId).LT.Name;
                Title = string.Format("{0}: {1}", Translate("PageResource1.Title"), testName);
            }
            catch (Exception)
            {
            }
        }

        protected int TestId
        {
            get
            {
                string iid = null;
                // The referrer's query is used only when this request carries no testID; a
                // referrer of "...?testID=42" gives 42.
                if (Request.QueryString["testID"] != null) //prefer user provided one!
                {
                    iid = Request.QueryString["testID"];
                }
                else if (Request.UrlReferrer != null)
                {
                   iid = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["testID"];
                }
                int testId;
                // Missing or non-numeric values leave testId at 0.
                int.TryParse(iid, out testId);
                return testId;
            }
        }

        protected bool StartRun
        {
            get
            {
                bool startRun = false;
                try
                {
                    if (Request.QueryString["StartRun"] != null)
                    {
                        // Only "true" or "false" in any letter case parses; anything else leaves
                        // false.
                        bool.TryParse(Request.QueryString["StartRun"], out startRun);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return startRun;
            }
        }

        [WebMethod]
        public static void UnLock(int testID)
        {
            Presenter pres;
            // Clears the lock flag on the cached presenter when the session holds one for this
            // test, then unlocks the design in every case.
            TypedSession.DLTPresenters.TryGetValue(testID, out pres);

            if (pres != null)
            {
                pres.GetWorkloadPresenter().IsLocked = false;
            }

            Presenter.UnlockDesignLoadTest(testID);
        }
    }
}
