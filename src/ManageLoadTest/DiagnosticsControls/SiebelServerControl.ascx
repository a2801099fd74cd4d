<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls.Siebel" %>
<asp:Label ID="lblServerConfiguration" runat="server" Text="Server" />
<table>
    <tr><td><asp:Label ID="ServerLabel" runat="server" Text="Server name:" /></td><td><asp:TextBox ID="serverNameTextBox" runat="server" /><asp:RequiredFieldValidator ID="ServerNameRequiredFieldValidator" runat="server" ControlToValidate="serverNameTextBox" Text="*" /></td></tr>
    <tr><td><asp:Label ID="serverTypeLabel" runat="server" Text="Server type:" /></td><td><asp:DropDownList ID="serverTypeDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SiebelServerTypeDropDownList_SelectedIndexChanged" /><asp:RequiredFieldValidator ID="ServerTypeRequiredFieldValidator" runat="server" ControlToValidate="serverTypeDropDownList" Text="*" /></td></tr>
    <tr><td><asp:Label ID="serverIDLabel" runat="server" Text="Server ID:" /></td><td><asp:TextBox ID="serverIDTextBox" runat="server" /><asp:CustomValidator ID="ServerIdCustomValidator" runat="server" ControlToValidate="serverIDTextBox" Text="*" /></td></tr>
    <tr><td><asp:Label ID="platformLabel" runat="server" Text="Platform:" /></td><td><asp:DropDownList ID="platformDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SiebelPlatformDropDownList_SelectedIndexChanged" /><asp:RequiredFieldValidator ID="PlatformRequiredFieldValidator" runat="server" ControlToValidate="platformDropDownList" Text="*" /></td></tr>
    <tr><td><asp:Label ID="SecureShellLabel" runat="server" Text="Use secure shell:" /></td><td><asp:CheckBox ID="useSecureShellCheckBox" runat="server" AutoPostBack="true" OnCheckedChanged="useSecureShellCheckBox_CheckedChanged" /></td></tr>
    <tr><td><asp:Label ID="logDirectoryLabel" runat="server" Text="Log directory:" /></td><td><asp:TextBox ID="logDirectoryTextBox" runat="server" /><asp:RequiredFieldValidator ID="LogDirRequiredFieldValidator" runat="server" ControlToValidate="logDirectoryTextBox" Text="*" /></td></tr>
    <tr><td><asp:Label ID="userNameLabel" runat="server" Text="User name:" /></td><td><asp:TextBox ID="userNameTextBox" runat="server" /><asp:RequiredFieldValidator ID="UsernameRequiredFieldValidator" runat="server" ControlToValidate="userNameTextBox" Text="*" /></td></tr>
    <tr><td><asp:Label ID="passwordLabel" runat="server" Text="Password:" /></td><td><asp:TextBox ID="passwordTextBox" runat="server" TextMode="Password" /></td></tr>
    <tr><td><asp:Label ID="keyLabel" runat="server" Text="Private key file:" /></td><td><asp:TextBox ID="privateKeyTextBox" runat="server" /></td></tr>
    <tr><td><asp:Label ID="DomainLabel" runat="server" Text="Domain:" /></td><td><asp:TextBox ID="domainTextBox" runat="server" /><asp:CustomValidator ID="DomainCustomFieldValidator" runat="server" ControlToValidate="domainTextBox" Text="*" /></td></tr>
</table>
<asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
<site:HelpButton ID="btnHelp" runat="server" Text="Help" />
