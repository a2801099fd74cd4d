/*
 * Displays a message with a styled icon area and an optional link button, and loads its own
 * stylesheet on every page load. Callers fill it through one of the two addval overloads.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Runtime.Remoting.Services;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class message : UserControlBase
    {
        protected HtmlGenericControl container;
        protected HtmlGenericControl innerDiv;
        protected Label lblimgmsg;
        protected Button btnlinkmsg;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(Page, "messageControl.css", ResolveUrl("~/PcWeb/UC/messageControl.css"), true);
        }

        public Unit TextMarginTop {
            set
            {
                // Sets the inline margin-top from the unit's text, such as "10px".
                innerDiv.Style.Add("margin-top", value.ToString());
            }
        }

        public void addval(string lblmsg, string img, string imgStyle)
        {
            // This overload hides the link button and shows only the text.
            AddClass(innerDiv, imgStyle);

            btnlinkmsg.Visible = false;
            lblimgmsg.Text = lblmsg;
        }

        public void addval(string lblmsg, string linkmsg, string img, string imgStyle, string jsFunc)
        {
            lblimgmsg.Text = lblmsg;
            btnlinkmsg.Text = linkmsg;
            AddClass(innerDiv, imgStyle);
            // The link's visibility is left as it was; its click runs the given script.
            btnlinkmsg.Attributes.Add("onclick", jsFunc);

        }

        private static void AddClass(HtmlGenericControl div, string className)
        {
            // Drops empty entries and any copy of className, then appends it once at the end:
            // "warn box" plus "warn" becomes "box warn".
            div.Attributes.Add("class", String.Join(" ", div.Attributes["class"].Split(' ')
                                                             .Except(new[] { "", className })
                                                             .Concat(new[] { className })
                                                             .ToArray()));

        }


 

    }
}
