/*
 * Backs a dialog that shows the time left in a run's timeslot and lets the user extend or shorten
 * it. Page_Load creates a run-time management service, clears any message and redraws the
 * remaining time on every request. btnApply_Click acts on the checked radio through ExtendTimeslot
 * or ShortenTimeslot, each returning the minutes it applied or 0. It then passes the signed change
 * to RefreshData, which adds it to the fetched remaining time. Failures go through
 * SetErrorMessage, and detailed reasons are put in Session for the "more info" link.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Reservations.Exceptions;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using Mercury.PC.BL.DB.Infra;
using System;
using System.Drawing;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class TimeslotData : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TimeslotData));

        private int _runId;
        private IPCRunTimeManagement pcRunTimeManagement;
        /// <summary>
        /// Cap on the remaining time after an extension, in hours; compared in minutes as 480 × 60
        /// = 28,800.
        /// </summary>
        private static int _hoursLimit = 480;

        protected void Page_Load(object sender, EventArgs e)
        {
            HelpTopic = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.ONLINE_TIMESLOT_DURATION_DIALOG;

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "TimeslotData.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/TimeslotData.aspx.js"));

            Int32.TryParse(Request["runId"], out _runId);

            pcRunTimeManagement = new PCRunTimeManagement();

            // Clears the message on every request, so an old error disappears; click handlers run
            // after Page_Load and may set a new one.
            SetErrorMessage(string.Empty, false);

            // Runs on every load, so after Apply the display is drawn twice: first unchanged, then
            // by btnApply_Click with the change added.
            RefreshData();
        }

        /// <summary>
        /// durationChangeInMinutes is positive after an extension, negative after shortening and 0
        /// otherwise, and is added to the service's remaining time.
        /// </summary>
        private void RefreshData(int durationChangeInMinutes = 0)
        {
            TimeSpan timeslotTimeRemainning = pcRunTimeManagement.GetTimeslotRemainingTime(_runId);

            if (durationChangeInMinutes != 0)
            {
                timeslotTimeRemainning = timeslotTimeRemainning.Add(new TimeSpan(0, durationChangeInMinutes, 0));
            }

            try
            {
                // new DateTime(ticks) formatted as HH:mm:ss gives the part below one day; e.g. 1
                // day 02:30:00 shows "1 <day> 02:30:00" and 3 days 04:00:00 shows "3 <days>
                // 04:00:00", with the translated word in place.
                int days = timeslotTimeRemainning.Days;

                if (days > 0)
                {
                    if (days == 1)
                    {
                        tsRemainingTimeValue.Text = string.Format("{0} {1} {2:HH:mm:ss}", 1, Translate("day"), new DateTime(timeslotTimeRemainning.Ticks));
                    }
                    else
                    {
                        tsRemainingTimeValue.Text = string.Format("{0} {2} {1:HH:mm:ss}", days, new DateTime(timeslotTimeRemainning.Ticks), Translate("days"));
                    }
                }
                else
                {
                    tsRemainingTimeValue.Text = string.Format("{0:HH:mm:ss}", new DateTime(timeslotTimeRemainning.Ticks));
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                tsRemainingTimeValue.Text = "00:00:00";
                SetErrorMessage(GetLocalResourceObject("ErrorWrongTimeslotTime").ToString(), false);
            }
        }

        protected void btnApply_Click(object sender, EventArgs e)
        {
            int newTimeAllocation = 0;

            if (radioExtend.Checked == true)
            {
                TimeSpan timeslotTimeRemainning = pcRunTimeManagement.GetTimeslotRemainingTime(_runId);
                double totalMinutesTimeslotTimeRemainning = timeslotTimeRemainning.TotalMinutes;

                // The cast drops any fractional minutes.
                int totalMinutesToAdd = (int)txtExtendMinutes.Value;

                // Example: 27,000 minutes left plus 2,000 is 29,000, over 28,800, so the request
                // is refused and the details show 27,000 remaining and at most 1,800 more.
                if ((totalMinutesTimeslotTimeRemainning + totalMinutesToAdd) > (_hoursLimit * 60))
                {
                    string message = Translate("invalidProlongRequest");
                    string moreInfoMessage = string.Format(Translate("invalidProlongRequestDetails"), Math.Ceiling(totalMinutesTimeslotTimeRemainning), Math.Floor(_hoursLimit * 60 - totalMinutesTimeslotTimeRemainning));
                    Session["OnlineDetailedErrorsMessage"] = moreInfoMessage;
                    hypMoreInfo.Style["display"] = "block";

                    SetErrorMessage(message, true);
                }
                else
                {
                    newTimeAllocation = ExtendTimeslot();
                }
            }
            else if (radioShorten.Checked == true)
            {
                // Negated so that RefreshData subtracts the shortened minutes.
                newTimeAllocation = -1 * ShortenTimeslot();
            }
            // When nothing was applied the change is 0 and the display shows the service value.
            RefreshData(newTimeAllocation);
        }

        private int ExtendTimeslot()
        {
            int totalMinuteToAdd = (int)txtExtendMinutes.Value;

            // Zero or negative input does nothing, shows no message and returns 0.
            if (totalMinuteToAdd > 0)
            {
                try
                {
                    pcRunTimeManagement.ProlongReservation(_runId, totalMinuteToAdd);
                    return totalMinuteToAdd;
                }
                catch (RuntimeOperationFailedException ex)
                {
                    string message = GetLocalResourceObject("errProlongFailed").ToString();
                    Session["OnlineDetailedErrorsList"] = ex.FailParsedReasons;
                    Session["OnlineDetailedErrorsMessage"] = message;
                    hypMoreInfo.Style["display"] = "block";

                    SetErrorMessage(message, true);
                }
                catch (Exception ex)
                {
                    _logger.Error("Exception was raised while trying to prolong TS. Exception details:", ex);
                    SetErrorMessage(GetLocalResourceObject("errProlongFailed").ToString(), false);
                }
            }
            return 0;
        }

        private int ShortenTimeslot()
        {
            int totalMinuteToSubstract = (int)txtShortenMinutes.Value;

            if (totalMinuteToSubstract > 0)
            {
                // Check the current Timeslot time, should be minimmum of 15 minutes
                int timeslotTimeRemainninginMinutes = Convert.ToInt32(pcRunTimeManagement.GetTimeslotRemainingTime(_runId).TotalMinutes);

                // Example: with 40 minutes left, shortening by 20 leaves 20, over 15, so it
                // proceeds; shortening by 25 leaves exactly 15 and is refused.
                if ((timeslotTimeRemainninginMinutes - totalMinuteToSubstract) > 15)
                {
                    try
                    {
                        pcRunTimeManagement.ShortenReservation(_runId, totalMinuteToSubstract);
                        return totalMinuteToSubstract;
                    }
                    catch (RuntimeOperationFailedException ex)
                    {
                        string message = GetLocalResourceObject("errShortenFailed").ToString();
                        Session["OnlineDetailedErrorsList"] = ex.FailParsedReasons;
                        Session["OnlineDetailedErrorsMessage"] = message;
                        hypMoreInfo.Style["display"] = "block";

                        SetErrorMessage(message, true);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Exception was raised while trying to shorten TS. Exception details:", ex);

                        SetErrorMessage(GetLocalResourceObject("errShortenFailed").ToString(), false);
                    }
                }
                else
                {
                    SetErrorMessage(GetLocalResourceObject("errShortingToLessThan15Min").ToString(), false);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns null when the run has no main presenter or it has no controller machine name;
        /// otherwise resolves a proxy and points it at that machine.
        /// </summary>
        private ILTOPOnlineProxy GetLTOPOnlineProxy()
        {
            Presenter presenter = PresenterManager.GetMainPresenter(_runId);
            ILTOPOnlineProxy proxy = null;
            if ((presenter != null) && (!string.IsNullOrEmpty(presenter.CntrlMachineName)))
            {
                proxy = Registry.GlobalRegistry.Containers[""].Resolve<ILTOPOnlineProxy>();
                proxy.HostName = presenter.CntrlMachineName;
            }
            return proxy;
        }

        /// <summary>
        /// An empty message hides the icon and the link; a message shows the error icon in red and
        /// reveals the link only when showEtraDetails is true, leaving it as it was otherwise.
        /// </summary>
        private void SetErrorMessage(string errorMessage, bool showEtraDetails)
        {
            if (string.IsNullOrEmpty(errorMessage))
            {
                notificationImg.Style["display"] = "none";
                hypMoreInfo.Style["display"] = "none";
                userNotification.Text = string.Empty;
            }
            else
            {
                notificationImg.Src = ConstImages.ERROR_IMAGE;
                notificationImg.Style["display"] = "block";
                userNotification.Text = errorMessage;
                userNotification.ForeColor = Color.Red;
                //Check if need to display link for showing more details
                if (showEtraDetails)
                {
                    hypMoreInfo.Style["display"] = "block";
                }
            }
        }

        /// <summary>
        /// Same display rules as SetErrorMessage but with the info icon and black text, and it
        /// never reveals the more-info link.
        /// </summary>
        private void SetNotificationMessage(string notificationMessage)
        {
            if (string.IsNullOrEmpty(notificationMessage))
            {
                notificationImg.Style["display"] = "none";
                hypMoreInfo.Style["display"] = "none";
                userNotification.Text = notificationMessage;
            }
            else
            {
                notificationImg.Src = ConstImages.INFO_IMAGE;
                notificationImg.Style["display"] = "block";
                userNotification.Text = notificationMessage;
                userNotification.ForeColor = Color.Black;
            }
        }
    }
}
