/*
 * Shows the RSS feed items for a tag in a rotator on a web part. When the presenter holds no feeds
 * for the tag, the first request starts a read and queues client script that reactivates this web
 * part and refreshes the view. A later request then collects the feeds with EndReadRss. When feeds
 * are already held, they are bound directly. Pre-render writes the filter label, sizes the rotator
 * to the frame height and binds it. The tag is the web part's custom value, or a localized
 * default.
 */
using System;
using System.Web;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Personalization;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class RSS : iPCViewControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RSS));
        protected void Page_Load(object sender, EventArgs e)
        {

            // A newly supplied tag overwrites the stored custom value before Tag is read below, so
            // the feed lookup already uses it.
            if (!String.IsNullOrEmpty(IPC.NewTag))
            {
                CurrentWebPart.CustomValue = IPC.NewTag;
            }
            if(!Presenter.IsContainsFeeds(Tag))
            {
                if (!Presenter.IsBegunReadRSS)
                {
                    // The rotator is cleared so the DataBind in OnPreRender shows nothing while
                    // the read is pending.
                    RadRotator1.DataSource = null;
                    Presenter.BeginReadRSS(Tag);
                    string script = string.Format("SetActiveWebPartID('{0}');RefreshActiveView();", CurrentWebPart.WebPartID);
                    // The refresh script is passed to SetPageLoadActions on the client, which
                    // issues the follow-up request that reaches EndReadRss.
                    IPC.AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", script));
                }
                else
                {
                    RadRotator1.DataSource = Presenter.EndReadRss();
                }
            }
            else
            {
            RadRotator1.DataSource = Presenter.GetRSSFeeds(this.Tag);
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SetFilterByTitle();

            RadRotator1.ItemHeight = FrameHeight;
            RadRotator1.Height = FrameHeight;

            RadRotator1.DataBind();

        }
        private IRSSPresenter Presenter
        {
            get { return (IPC).Presenter.GetRSSPresenter(); }
        }
        public string Tag
        {
            get
            {
                string value = GetLocalResourceObject("PerformanceCenter").ToString();
                if (!string.IsNullOrEmpty(CurrentWebPart.CustomValue))
                {
                    // Spaces are stored as "%2B", so "load test" becomes "load%2Btest".
                    // FilterTitle turns this back into spaces for display.
                    value = CurrentWebPart.CustomValue.Replace(" ", "%2B");
                }

                return value;
            }
        }
        protected int FrameHeight
        {
            get
            {
                return IPC.GetWebPartFrameHeight(CurrentWebPart.IsFullScreen, false);
            }
        }
        private void SetFilterByTitle()
        {
            lblFilter.Text = FilterTitle;
        }
        protected string FilterTitle
        {
            get
            {
                // The tag is HTML-encoded because it is inserted into markup.
                string filter = HttpUtility.HtmlEncode(Tag.Replace("%2B", " "));

                // {0} is the icon, {2} is the web part id used in the click handler, {3} and {4}
                // are localized labels, and {1} is the decoded tag shown in brackets.
                return string.Format("<img src='{0}'> <a href='#' onclick=\"SetActiveWebPartID('{2}');ShowUpdateSelectTag();\">{3}</a> : {4} [{1}]",
                    Images.ConstImages.SmallFilterByDate,
                    filter,
                    CurrentWebPart.WebPartID,
                    GetLocalResourceObject("FilterBy"),
                    GetLocalResourceObject("Tag"));
            }
        }
    }
}
