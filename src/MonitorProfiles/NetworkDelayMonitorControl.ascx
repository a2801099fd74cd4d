<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.NetworkDelayMonitorControl" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:UpdatePanel ID="UpdatePanelNDTM" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelSource" runat="server" Text="Source machine" />
        <telerik:RadComboBox ID="SourceMachinesDropdownlist" runat="server" />
        <asp:RequiredFieldValidator ID="SourceFieldValidator" runat="server" ControlToValidate="SourceMachinesDropdownlist" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="LabelPlatform" runat="server" Text="Platform" />
        <telerik:RadComboBox ID="ListPlatform" runat="server">
            <Items>
                <telerik:RadComboBoxItem Text="Windows" Value="14" />
                <telerik:RadComboBoxItem Text="UNIX" Value="12" />
            </Items>
        </telerik:RadComboBox>
        <asp:Label ID="LabelDestination" runat="server" Text="Destination machine" />
        <asp:TextBox ID="TxtDestination" runat="server" />
        <asp:RequiredFieldValidator ID="DestinationFieldValidator" runat="server" ControlToValidate="TxtDestination" Text="*" />
        <asp:CustomValidator ID="CustomValidator2" runat="server" />
        <asp:Label ID="LabelProperties" runat="server" Text="Monitor settings" />
        <asp:Label ID="LabelSettings" runat="server" Text="Send request" />
        <asp:Label ID="LabelSendRequestUsing" runat="server" Text="Using" />
        <telerik:RadComboBox ID="ListProtocol" runat="server">
            <Items>
                <telerik:RadComboBoxItem Text="ICMP" Value="ICMP" />
                <telerik:RadComboBoxItem Text="TCP" Value="TCP" />
                <telerik:RadComboBoxItem Text="UDP" Value="UDP" />
            </Items>
        </telerik:RadComboBox>
        <asp:Label ID="LabelProtocol" runat="server" Text="protocol" />
        <asp:Label ID="LabelSendRequestToPort" runat="server" Text="to port" />
        <asp:TextBox ID="TxtPort" runat="server" />
        <asp:RegularExpressionValidator ID="RegExpValidator" runat="server" ControlToValidate="TxtPort" ValidationExpression="\d+" Text="*" />
        <asp:CheckBox ID="ChkShowByDns" runat="server" Text="Display network nodes by DNS names" />
        <asp:Label ID="LabelFrequency" runat="server" Text="Monitoring frequency" />
        <asp:Label ID="LabelSendNextPacket" runat="server" Text="Send next packet" />
        <asp:TextBox ID="TxtPacket" runat="server" />
        <asp:Label ID="LabelMillisecondsAfterPreviousPacket" runat="server" Text="milliseconds after the previous packet" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="TxtPacket" ValidationExpression="\d+" Text="*" />
        <asp:Label ID="LabelRetries" runat="server" Text="Monitoring packet retries" />
        <asp:Label ID="LabelWait" runat="server" Text="Wait" />
        <asp:TextBox ID="TxtWait" runat="server" />
        <asp:Label ID="LabelSecondsBeforeRetrying" runat="server" Text="seconds before retrying" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="TxtWait" ValidationExpression="\d+" Text="*" />
        <asp:Label ID="LabelNumberOfRetries" runat="server" Text="Number of retries" />
        <asp:TextBox ID="TxtRetries" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="TxtRetries" ValidationExpression="\d+" Text="*" />
        <asp:Label ID="LabelMessage" runat="server" />
        <asp:Button ID="BtnUseDefaults" runat="server" Text="Use defaults" OnClick="BtnUseDefaults_Click" CausesValidation="false" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanelSaveNDMProps" runat="server">
    <ContentTemplate><wc:PostBackCommandButton ID="PostBackCommandButtonSaveNDMProps" runat="server" CommandName="StoreProperties" /></ContentTemplate>
</asp:UpdatePanel>
