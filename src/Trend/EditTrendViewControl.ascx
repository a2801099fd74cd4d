<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.EditTrendViewControl" %>
<asp:Panel ID="Panel1" runat="server">
    <asp:Label ID="lblEditViewTitle" runat="server" Text="View type" />
    <asp:Label ID="lblTable" runat="server" Text="Table" /><asp:Image ID="imgTable" runat="server" />
    <asp:Label ID="lblLine" runat="server" Text="Line" /><asp:Image ID="imgLine" runat="server" />
    <asp:Label ID="lblStacked" runat="server" Text="Stacked" /><asp:Image ID="imgStacked" runat="server" />
</asp:Panel>
<asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" />
