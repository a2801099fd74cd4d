/*
 * A base user control for diagnostics server forms. It raises a server-update event to
 * subscribers, reads the load test design object kept in session state, and turns related input
 * fields on or off. UpdateStates applies the secure shell checkbox to the private key box first,
 * then applies the platform choice to that checkbox and the domain box. A field that is switched
 * off is cleared and shown grey.
 */
using System;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Drawing;
using Mercury.PC.MON.Model.AJAX;
using Mercury.PC.API.SessionComponents.ExtCommandView.EditCommandTemplate;
using IXVEVO.PC.PAL.Constants;
using ObjectReference.OR;
using Mercury.PC.API.SessionComponents.MonitorsView;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.Configuration;
using System.Security.Policy;
using Mercury.PC.RuntimeEnv;
using System.Web.UI.UserCtrls.Planner_Controls;
using Mercury.PC.MON.Model.AJAX.Monitors;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls
{
    public class DiagnosticsMediatorControl : UserControl
    {
        public event EventHandler ServerUpdate;

        public void OnServerUpdate(EventArgs e)
        {
            // With no subscribers the delegate is null, so it is checked before the call.
            if (ServerUpdate != null)
                ServerUpdate(this, e);
        }

        /// <summary>
        /// The body is empty, so derived forms must override it to fill in the fields for the given
        /// server number.
        /// </summary>
        public virtual void SetServerInfo(int diagnosticsServerNum)
        {
            // Set the specific server info on the form
        }

        public DesignLoadTest LoadTestObject()
        {
            // Because of the as cast, this returns null when the session entry is missing or holds
            // another type.
            return Session["LoadTestObject"] as DesignLoadTest;
        }

        protected virtual void UpdateStates(CheckBox useSecureShellCheckBox, TextBox privateKeyTextBox, DropDownList platformDropDownList, TextBox domainTextBox)
        {
            UpdateSecureShellState(useSecureShellCheckBox, privateKeyTextBox);
            UpdatePlatformState(platformDropDownList, useSecureShellCheckBox, domainTextBox);
        }

        protected void UpdateSecureShellState(CheckBox useSecureShellCheckBox, TextBox privateKeyTextBox)
        {
            // A checked box enables the key field and gives it a transparent background;
            // unchecking it clears the text and greys the field.
            if (useSecureShellCheckBox.Checked)
            {
                privateKeyTextBox.Enabled = true;
                privateKeyTextBox.BackColor = Color.Transparent;
            }
            else
            {
                privateKeyTextBox.Text = "";
                privateKeyTextBox.Enabled = false;
                privateKeyTextBox.BackColor = Color.Gray;
            }
        }

        private void UpdatePlatformState(DropDownList platformDropDownList, CheckBox useSecureShellCheckBox, TextBox domainTextBox)
        {
            // The comparison is exact and case-sensitive, so any other value, including an empty
            // selection, takes the else branch.
            if (platformDropDownList.SelectedValue.Equals("Windows"))
            {
                useSecureShellCheckBox.Enabled = false;
                domainTextBox.Enabled = true;
                domainTextBox.BackColor = Color.Transparent;

            }
            else
            {
                useSecureShellCheckBox.Enabled = true;
                domainTextBox.Text = "";
                domainTextBox.Enabled = false;
                domainTextBox.BackColor = Color.Gray;
            }
        }
    }
}
