<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.AddTopology" Title="Topology" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <table>
        <tr><td><asp:Label ID="lblTopologyName" runat="server" Text="Name:" /></td><td><asp:TextBox ID="txtTopologyName" runat="server" MaxLength="255" /></td></tr>
        <tr><td><asp:Label ID="lblSisName" runat="server" Text="Monitoring server:" /></td><td><asp:TextBox ID="txtSisName" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSisPort" runat="server" Text="Port:" /></td><td><asp:TextBox ID="txtSisPort" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSisSSL" runat="server" Text="SSL:" /></td><td>
            <telerik:RadComboBox ID="radComboBoxSisSSL" runat="server">
                <Items><telerik:RadComboBoxItem Text="No" Value="N" /><telerik:RadComboBoxItem Text="Yes" Value="Y" /></Items>
            </telerik:RadComboBox></td></tr>
        <tr><td><asp:Label ID="lblEnableMonitors" runat="server" Text="Enable monitors:" /></td><td>
            <telerik:RadComboBox ID="radComboBoxEnableMonitors" runat="server">
                <Items><telerik:RadComboBoxItem Text="Yes" Value="Y" /><telerik:RadComboBoxItem Text="No" Value="N" /></Items>
            </telerik:RadComboBox></td></tr>
        <tr><td><asp:Label ID="lblDescription" runat="server" Text="Description:" /></td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <asp:Label ID="lblMessagesTitle" runat="server" />
    <asp:Label ID="lblNote" runat="server" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
