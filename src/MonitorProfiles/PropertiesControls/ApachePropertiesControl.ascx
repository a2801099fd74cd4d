<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.ApachePropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelApacheProperties" runat="server">
    <ContentTemplate>
        <asp:Label ID="LabelServer" runat="server" Text="Server" />
        <asp:TextBox ID="TxtServer" runat="server" />
        <asp:RequiredFieldValidator ID="ServerFieldValidator" runat="server" ControlToValidate="TxtServer" Text="*" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" />
        <asp:Label ID="LabelUrl" runat="server" Text="URL" />
        <asp:TextBox ID="TxtUrl" runat="server" />
        <asp:Label ID="LabelPort" runat="server" Text="Port" />
        <asp:TextBox ID="TxtPort" runat="server" />
        <asp:RegularExpressionValidator ID="RegExpValidator" runat="server" ControlToValidate="TxtPort" ValidationExpression="\d*" Text="*" />
    </ContentTemplate>
</asp:UpdatePanel>
