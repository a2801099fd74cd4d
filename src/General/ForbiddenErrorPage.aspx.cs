/*
 * Shows a fixed, translated "not authorized" message. On load it sets the page background and puts
 * the same text in the label and in the details list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.RemoteExceptions.Exceptions;
using IXVEVO.PC.DAL;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.UI.Mail;
using System.Net.NetworkInformation;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public partial class ForbiddenErrorPage : PageBase
    {
        #region Protected Fields

        protected string Message
        {
            get
            {
                return Translate("NotAuthorized");
            }
        }
        #endregion

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            // CurrentMaster is supplied by PageBase, and this overrides the master body's
            // background color for this page only.
            CurrentMaster.Body.Style["background-color"] = "#F1F4F7";
            lblMessage.Text = Message;
            // The details list repeats the label's text, so its only entry is the translated
            // message.
            BulletedListDetailes.Items.Add(Message);
        }
        #endregion
    }
}
