<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.TerminalSessions" Title="Terminal Sessions" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTerminalServicesHeader" runat="server" Text="Terminal services" />
    <asp:CheckBox ID="chkEnableTerminalSessions" runat="server" Text="Enable terminal services" />
    <asp:Label ID="lblNumberOfTerminals" runat="server" Text="Number of terminals:" /> <asp:TextBox ID="txtTerminalSessionsNum" runat="server" />
    <asp:Label ID="lblMaxVusersNum" runat="server" Text="Maximum Vusers per terminal:" /> <asp:TextBox ID="txtMaxVusers" runat="server" />
    <asp:RadioButtonList ID="radioTerminalServicesSession" runat="server">
        <asp:ListItem Value="False" Text="Create new terminal sessions" Selected="True" />
        <asp:ListItem Value="True" Text="Use existing terminal sessions" />
    </asp:RadioButtonList>
    <asp:Label ID="lblUserName" runat="server" Text="User name:" /> <asp:TextBox ID="txtUserName" runat="server" />
    <asp:Label ID="lblPassword" runat="server" Text="Password:" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    <asp:Label ID="lblDomain" runat="server" Text="Domain:" /> <asp:TextBox ID="txtDomain" runat="server" />
    <asp:Label ID="lblDesc1" runat="server" Text="Each terminal runs Vusers in its own session on the load generator." />
    <asp:Label ID="lblDesc2" runat="server" Text="New sessions sign in with the user given here." />
    <asp:Label ID="lblDesc3" runat="server" Text="Existing sessions must be open on the load generator." />
    <asp:Label ID="lblDesc4" runat="server" Text="The settings apply to this run only." />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
