<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.SapGuiPropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelSapGuiProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelServer" runat="server" Text="Server" />
        <asp:TextBox ID="TxtServer" runat="server" />
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtServer" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="LabelSapServer" runat="server" Text="SAP server" />
        <asp:TextBox ID="TxtSapServer" runat="server" />
        <asp:Label ID="LabelUserName" runat="server" Text="User name" />
        <asp:TextBox ID="TxtUserName" runat="server" />
        <asp:Label ID="LabelClient" runat="server" Text="Client" />
        <asp:TextBox ID="TxtClient" runat="server" />
        <asp:Label ID="LabelPassword" runat="server" Text="Password" />
        <asp:TextBox ID="TxtPassword" runat="server" TextMode="Password" />
    </ContentTemplate>
</asp:UpdatePanel>
