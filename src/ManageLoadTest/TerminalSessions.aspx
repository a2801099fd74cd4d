<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.TerminalSessions" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTerminalServicesHeader" runat="server" Text="Terminal services" />
    <asp:CheckBox ID="chkEnableTerminalSessions" runat="server" Text="Enable terminal services" />
    <asp:Label ID="lblNumberOfTerminals" runat="server" Text="Number of terminal sessions:" />
    <asp:TextBox ID="txtTerminalSessionsNum" runat="server" />
    <asp:Label ID="lblMaxVusersNum" runat="server" Text="Maximum Vusers per session:" />
    <asp:TextBox ID="txtMaxVusers" runat="server" />
    <asp:RadioButtonList ID="radioTerminalServicesSession" runat="server">
        <asp:ListItem Value="0" Text="Create a new session" Selected="True" />
        <asp:ListItem Value="1" Text="Use an existing session" />
    </asp:RadioButtonList>
    <asp:Label ID="lblDefaultUser" runat="server" Text="Session user" />
    <asp:Label ID="lblUserName" runat="server" Text="User name:" />
    <asp:TextBox ID="txtUserName" runat="server" />
    <asp:Label ID="lblPassword" runat="server" Text="Password:" />
    <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    <asp:Label ID="lblDomainName" runat="server" Text="Domain:" />
    <asp:TextBox ID="txtDomainName" runat="server" />
    <asp:Label ID="lblCollorDepth" runat="server" Text="Colour depth:" />
    <asp:DropDownList ID="ddCollorDepth" runat="server">
        <asp:ListItem Value="15" Text="15 bit" />
        <asp:ListItem Value="16" Text="16 bit" />
        <asp:ListItem Value="24" Text="24 bit" />
        <asp:ListItem Value="32" Text="32 bit" />
    </asp:DropDownList>
    <asp:Label ID="lblDesc1" runat="server" />
    <asp:Label ID="lblDesc2" runat="server" />
    <asp:Label ID="lblDesc3" runat="server" />
    <asp:Label ID="lblDesc4" runat="server" />
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <site:AuthorizationButton ID="btnOk" runat="server" Text="OK" Entity="Test" Permissions="Update" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="closeWindow();return false;" />
</asp:Content>
