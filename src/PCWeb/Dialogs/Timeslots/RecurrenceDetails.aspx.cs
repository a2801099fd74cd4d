/*
 * Dialog for choosing how a timeslot recurs, as a periodicity option plus an occurrence count, and
 * saving the choice to a recurrence object in session. On first load, Page_Load fills the controls
 * from that session object and falls back to "0" with one occurrence if that fails. On every load
 * it keeps the count at 1 and disabled while "0" is selected. btnOK_Click writes the chosen values
 * into the session object, creating it if missing, and tells the opener whether to refresh.
 */
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Common;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public class RecurrenceDetails : iPCPage
    {
        protected UpdatePanel updatePanelTimeslots;
        protected Label lblRecurrence;
        protected RadioButtonList radioListRecurrencePeriodicity;
        protected Table tblOccurrences;
        protected Label lblEndAfter;
        protected RadNumericTextBox recurrenceOccurrencies;
        protected Label lblEndAfter2;
        protected Label lblNote1;
        protected Label lblNote2;
        protected HelpButton HelpButton1;
        protected Button btnOK;
        protected Button btnCancel;

        #region private members
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
                TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadComboBox), Skins.SilverLightSkin);
                TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadInputControl), Skins.SilverLightSkin);
                var timeslotidRecurrence = new TimeslotRecurrence(this.Periodicity, this.Occurrencies);
                // Any exception while applying the session values resets the controls to "0" with
                // one occurrence. Examples are a missing session object or a periodicity that is
                // not one of the radio list values.
                try
                {
                    radioListRecurrencePeriodicity.SelectedValue = TimeslotRecurrenceParam.IntPeriodicity.ToString();
                    recurrenceOccurrencies.Value = TimeslotRecurrenceParam.Occurrencies;
                }
                catch
                {
                    radioListRecurrencePeriodicity.SelectedValue = "0";
                    recurrenceOccurrencies.Value = 1;
                }
            }

            // This runs on postbacks too, so the lock on the occurrence count follows whatever
            // periodicity is currently selected.
            if (radioListRecurrencePeriodicity.SelectedValue == "0")
            {
                recurrenceOccurrencies.Value = 1;
                recurrenceOccurrencies.Enabled = false;
                recurrenceOccurrencies.ToolTip = base.Translate("RecurrenceOccurrenciesDisabledTooltip");
            }
            else
            {
                recurrenceOccurrencies.Enabled = true;
                recurrenceOccurrencies.ToolTip = base.Translate("RecurrenceOccurrenciesEnabledTooltip");
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The opener is told to refresh only when the dialog was opened with a Periodicity or
            // Occurrencies query value.
            bool refreshCalendar = !string.IsNullOrEmpty(this.Periodicity) || !string.IsNullOrEmpty(this.Occurrencies);
            var lastSelectedRecurrenceParam = new TimeslotRecurrence(radioListRecurrencePeriodicity.SelectedValue, recurrenceOccurrencies.Value.ToString());
            // After a new object is stored, TimeslotRecurrenceParam reads it back, so the
            // assignments below update the session object whether or not it already existed.
            if (TimeslotRecurrenceParam == null)
            {
                Session["TimeslotRecurrenceParam"] = lastSelectedRecurrenceParam;
            }
            TimeslotRecurrenceParam.Periodicity = lastSelectedRecurrenceParam.Periodicity;
            // With NoRecurrence the count is forced to 1, whatever the box holds.
            TimeslotRecurrenceParam.Occurrencies = lastSelectedRecurrenceParam.Periodicity == TimeslotRecurrencePeriodicity.NoRecurrence ? 1 : lastSelectedRecurrenceParam.Occurrencies;

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format("if(window.opener){{window.opener.onCloseModelDialog({0});}} else if(dialogArguments){{dialogArguments.onCloseModelDialog({0});}} self.close();", refreshCalendar.ToString().ToLower()), true);

        }

        #endregion
        #region protected members


        /// <summary>
        /// Recurrence choice kept under the TimeslotRecurrenceParam session key; null when nothing
        /// has been stored there.
        /// </summary>
        protected ITimeslotRecurrence TimeslotRecurrenceParam
        {
            get { return Session["TimeslotRecurrenceParam"] as ITimeslotRecurrence; }
        }

        protected string Periodicity
        {
            get { return Request.QueryString["Periodicity"]; }
        }

        protected string Occurrencies
        {
            get { return Request.QueryString["Occurrencies"]; }
        }
        #endregion
    }
}
