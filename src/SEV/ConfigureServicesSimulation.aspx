<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SEV.ConfigureServicesSimulation" %>
<%@ Register TagPrefix="pc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <h3>Services Simulation</h3>
    <pc:ServicesSimulationConfigurationControl ID="ServicesSimulationConfigurationCntrl" runat="server" />
    <p>
        <a href="AddServicesSimulationProjectDialog.aspx?testID=<%= Server.UrlEncode(Request.QueryString["testID"]) %>" target="_blank">Add a simulation project</a>
        <a href="ConfigureVirtualizationServersDialog.aspx?testID=<%= Server.UrlEncode(Request.QueryString["testID"]) %>" target="_blank">Virtualization servers</a>
    </p>
    <asp:UpdatePanel ID="ActionButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
            <site:AuthorizationButton ID="btnOk" runat="server" Text="OK" OnClick="OnOkClick" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
