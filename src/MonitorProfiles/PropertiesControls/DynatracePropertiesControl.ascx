<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.DynatracePropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelSiSProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelServer" runat="server" Text="Server" />
        <asp:TextBox ID="TxtServer" runat="server" />
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtServer" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="LabelPort" runat="server" Text="Port" />
        <asp:TextBox ID="TxtPort" runat="server" />
        <asp:RegularExpressionValidator ID="RegExpValidator" runat="server" ControlToValidate="TxtPort" ValidationExpression="\d*" Text="*" />
        <asp:CheckBox ID="ChkHttps" runat="server" Text="Use HTTPS" />
        <asp:Label ID="LabelUserName" runat="server" Text="User name" />
        <asp:TextBox ID="TxtUserName" runat="server" />
        <asp:Label ID="LabelPassword" runat="server" Text="Password" />
        <asp:TextBox ID="TxtPassword" runat="server" TextMode="Password" />
    </ContentTemplate>
</asp:UpdatePanel>
