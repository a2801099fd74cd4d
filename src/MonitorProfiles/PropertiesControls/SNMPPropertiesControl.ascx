<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.SNMPPropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelSNMPProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelServer" runat="server" Text="Server" />
        <asp:TextBox ID="TxtServer" runat="server" />
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtServer" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:CheckBox ID="ChkSNMPLevels" runat="server" Text="Concatenate unknown levels" />
        <asp:CheckBox ID="ChkStringItem" runat="server" Text="Show string items" />
    </ContentTemplate>
</asp:UpdatePanel>
