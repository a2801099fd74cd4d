<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.EditViewControl" %>
<asp:Panel ID="Panel1" runat="server">
    <asp:Label ID="lblEditViewTitle" runat="server" Text="Display settings" />
    <asp:Label ID="lblTable" runat="server" Text="Table" /> <asp:Image ID="imgTable" runat="server" />
    <asp:Label ID="lblStacked" runat="server" Text="Stacked" /> <asp:Image ID="imgStacked" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartViewTypeID" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClientClick="return false;" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="return false;" />
</asp:Panel>
