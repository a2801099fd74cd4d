<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.NewRelicPropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelNewRelicProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelAPIKey" runat="server" Text="API key" />
        <asp:TextBox ID="TxtAPIKey" runat="server" AutoPostBack="true" OnTextChanged="APIKey_TextChanged"/>
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtAPIKey" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="LabelFilterKey" runat="server" Text="Application filter" />
        <asp:TextBox ID="TxtFilterKey" runat="server" AutoPostBack="true" OnTextChanged="Filter_TextChanged"/>
        <asp:Button ID="GetApplications" runat="server" Text="Get applications" OnClick="OnGetApplicationsClick"/>
        <asp:Label ID="LabelApplications" runat="server" Text="Applications" />
        <asp:DropDownList ID="ddApplications" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Applications_SelectedIndexChanged"/>
    </ContentTemplate>
</asp:UpdatePanel>
