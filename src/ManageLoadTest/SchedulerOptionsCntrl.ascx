<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.SchedulerOptionsCntrl" %>
<asp:Label ID="lblOptionsTitle" runat="server" Text="Scheduler options" />
<asp:CheckBox ID="chkEnableScheduler" runat="server" Text="Enable scheduler" />
<asp:CheckBox ID="chkStopWhenSchedulerEnds" runat="server" Text="Stop the test when the scheduler ends" />
<asp:CheckBox ID="chkStartDelay" runat="server" Text="Start the scheduler after a delay of" AutoPostBack="true" OnCheckedChanged="StartModeRadioChanged" />
<asp:TextBox ID="txtStartModeDelayTime" runat="server" /> (HH:MM:SS)
<ajaxToolkit:MaskedEditExtender ID="StartModeDelayTimeExtender" runat="server" TargetControlID="txtStartModeDelayTime" Mask="99:99:99" />
<asp:CheckBox ID="chkWaitForAllGroupToInitialize" runat="server" Text="Wait for all groups to initialize" />
<asp:CheckBox ID="chkPauseScheduler" runat="server" Text="Pause the scheduler at the start of the test" />
<asp:CheckBox ID="_chkEnableIPSpoofer" runat="server" Text="Enable IP spoofer" />
<asp:CheckBox ID="chkMaxConcurrentVusers" runat="server" Text="Limit the concurrent Vusers to" />
<asp:TextBox ID="txtMaxConcurrentVusers" runat="server" />
<asp:Label ID="lblMaxConcurretnVusersWarning" runat="server" />
<asp:CheckBox ID="chkCollateVuserLogs" runat="server" Text="Collate Vuser logs" />
<asp:CheckBox ID="chkDisableDefaultMonitors" runat="server" Text="Disable the default monitors" />
<asp:CheckBox ID="chkDoNotChangeThinkTime" runat="server" Text="Do not change the scripts' think time" />
<site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
<asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
<asp:Button ID="btnRefreshSchedulerOptions" runat="server" style="display:none" OnClick="btnRefreshSchedulerOptions_Click" />
<asp:HiddenField ID="hidWaitForAllGroupsToInit" runat="server" />
<asp:HiddenField ID="hidIsEnabledScheduler" runat="server" />
<asp:HiddenField ID="hidSchedulerType" runat="server" />
<telerik:RadInputManager ID="RadInputManager1" runat="server" />
