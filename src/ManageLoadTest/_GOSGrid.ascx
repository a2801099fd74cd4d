<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest._GOSGrid" %>
<asp:UpdatePanel ID="listActionsUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table>
            <tr>
                <td id="actionColumn" runat="server"><asp:Label ID="ActionsTableActionColumn" runat="server" Text="Goal" /></td>
                <td><asp:Label ID="ActionsTablePropertiesColumn" runat="server" Text="Properties" /></td>
            </tr>
        </table>
        <div id="listActionsDiv" runat="server">
            Reach <telerik:RadNumericTextBox ID="ReachGoalNumericTextBox" runat="server" />
            Transaction <telerik:RadTextBox ID="TransactionTextBox" runat="server" />
            Minimum Vusers <telerik:RadNumericTextBox ID="minVusers" runat="server" />
            Maximum Vusers <telerik:RadNumericTextBox ID="maxVusers" runat="server" />
            Run for <asp:TextBox ID="RunForTextBox1" runat="server" /> (dd:HH:MM:SS)
            <ajaxToolkit:MaskedEditExtender ID="runForMask" runat="server" TargetControlID="RunForTextBox1" Mask="99:99:99:99" />
            <asp:Label ID="lblTargetAchieved" runat="server" Text="after the target is achieved" />
            If the target cannot be reached
            <telerik:RadComboBox ID="GoalMissedComboBox" runat="server">
                <Items>
                    <telerik:RadComboBoxItem runat="server" Value="Run" Text="Continue the scenario without reaching the goal" />
                    <telerik:RadComboBoxItem runat="server" Value="Stop" Text="Stop the scenario and save the results" />
                </Items>
            </telerik:RadComboBox>
            <asp:HiddenField ID="goalDefenitionType" runat="server" />
            <asp:Button ID="HiddenBtn" runat="server" Text="Apply" OnClick="HiddenBtn_OnClick" />
        </div>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:Label ID="txtMessagesLabel" runat="server" Text="Messages:" />
<asp:UpdatePanel ID="txtMessagesUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Label ID="txtMessages" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
