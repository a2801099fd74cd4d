<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/DialogAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateMonitorOverFirewall" %>
<asp:Content ContentPlaceHolderID="DialogContent" runat="server">
    <asp:Label ID="lblTitle" runat="server" Visible="false" />
    <asp:Button ID="btnEdit" runat="server" Text="Edit" Visible="false" />
    <table>
        <tr><td><span id="redDot1" runat="server">*</span><asp:Label ID="LblMOFName" runat="server" Text="Name:" /></td>
            <td><asp:TextBox ID="txtMOFName" runat="server" MaxLength="255" />
                <asp:RequiredFieldValidator ID="valName" runat="server" ControlToValidate="txtMOFName" Display="Dynamic" /></td></tr>
        <tr id="trMPTree" runat="server"><td><asp:Label ID="redDot2" runat="server" Text="*" /><asp:Label ID="lblFolder" runat="server" Text="Folder:" /></td>
            <td><asp:PlaceHolder ID="placeHolderMonitorProfile" runat="server" /></td></tr>
        <tr><td><span id="redDot3" runat="server">*</span><asp:Label ID="LblMIListener" runat="server" Text="MI Listener:" /></td>
            <td><telerik:RadComboBox ID="cmbMiListener" runat="server" /></td></tr>
        <tr><td><span id="redDot4" runat="server">*</span><asp:Label ID="LblMachineKey" runat="server" Text="Machine key:" /></td>
            <td><asp:TextBox ID="txtMachineKey" runat="server" />
                <asp:RequiredFieldValidator ID="valMachineKey" runat="server" ControlToValidate="txtMachineKey" Display="Dynamic" /></td></tr>
        <tr><td><asp:Label ID="LblMOFDescription" runat="server" Text="Description:" /></td>
            <td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
        <tr id="trMessages" runat="server"><td><asp:Label ID="lblMessagesTitle" runat="server" /></td>
            <td><asp:Literal ID="lblMessages" runat="server" /></td></tr>
    </table>
</asp:Content>
<asp:Content ContentPlaceHolderID="DialogActions" runat="server">
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
