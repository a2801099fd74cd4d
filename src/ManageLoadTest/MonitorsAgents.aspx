<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.MonitorsAgents" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelAgentsList" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblMonitorsOFWSelection" runat="server" Text="Monitors over firewall" />
            <asp:Label ID="lblName" runat="server" Text="Name" />
            <asp:Table ID="agentsList" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
