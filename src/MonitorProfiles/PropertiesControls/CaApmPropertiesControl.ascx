<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.CaApmPropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelSiSProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelServer" runat="server" Text="Server" />
        <asp:TextBox ID="TxtServer" runat="server" />
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtServer" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="AgentNameLabel" runat="server" Text="Agent name" />
        <asp:TextBox ID="TxtAgentName" runat="server" />
        <asp:Label ID="LabelPort" runat="server" Text="Port" />
        <asp:TextBox ID="TxtPort" runat="server" />
        <asp:RegularExpressionValidator ID="RegExpValidator" runat="server" ControlToValidate="TxtPort" ValidationExpression="\d*" Text="*" />
        <asp:CheckBox ID="ChkHttps" runat="server" Text="Use HTTPS" />
        <asp:Label ID="LabelToken" runat="server" Text="API token" />
        <asp:TextBox ID="TxtToken" runat="server" />
        <asp:RequiredFieldValidator ID="TokenFieldValidator" runat="server" ControlToValidate="TxtToken" Text="*" />
        <asp:CustomValidator ID="CustomValidator3" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
