<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate1.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.General.Login" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <telerik:RadSplitter ID="mainSplitter" runat="server">
        <telerik:RadPane ID="LoginUpperPane" runat="server">
            <asp:UpdatePanel ID="UpdatePanelLogin" runat="server">
                <ContentTemplate>
                    <asp:TextBox ID="txtUserName" runat="server" />
                    <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                    <site:CheckBoxHPX ID="cbAutoLogin" runat="server" />
                    <asp:Button ID="btnAuthenticate" runat="server" Text="Authenticate" OnClick="btnAuthenticate_Click" />
                    <asp:Label ID="lblAuthenticateError" runat="server" />
                    <asp:DropDownList ID="ddDomains" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Domains_SelectedIndexChanged" />
                    <asp:DropDownList ID="ddProjects" runat="server" />
                    <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
                    <table><tr id="rowQCServer" runat="server"><td><asp:Label ID="lblQCServer" runat="server" /></td><td><asp:TextBox ID="txtQCServer" runat="server" /></td></tr></table>
                    <asp:HiddenField ID="hidBackPage" runat="server" />
                    <asp:HiddenField ID="hidTimezoneDiff" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </telerik:RadPane>
    </telerik:RadSplitter>
</asp:Content>
