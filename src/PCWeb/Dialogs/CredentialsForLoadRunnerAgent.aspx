<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CredentialsForLoadRunnerAgent" Title="Agent Service Account" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelHosts" runat="server">
        <ContentTemplate>
            <asp:RadioButtonList ID="configurationUser" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ConfigurationUserCheckedChanged">
                <asp:ListItem Text="Local system account" Value="localSystem" Selected="True" />
                <asp:ListItem Text="This account" Value="user" />
            </asp:RadioButtonList>
            <asp:Label ID="lblDomain" runat="server" Text="Domain:" />
            <asp:TextBox ID="txtDomain" runat="server" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtDomain" />
            <asp:Label ID="lblUserName" runat="server" Text="User name:" />
            <asp:TextBox ID="txtUserName" runat="server" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender2" runat="server" TargetControlID="txtUserName" />
            <asp:Label ID="lblPassword" runat="server" Text="Password:" />
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender3" runat="server" TargetControlID="txtPassword" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
