<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ItemMenuControl" %>
<div id="ItemMenu">
    <asp:ImageButton ID="imgUpdateWebPageContainer" runat="server" AlternateText="Select web page" /><asp:Label ID="lblSelectWebPage" runat="server" Text="Select web page" />
    <asp:ImageButton ID="imgSelectTag" runat="server" AlternateText="Select tag" /><asp:Label ID="lblSelectTag" runat="server" Text="Select tag" />
    <asp:ImageButton ID="imgSelectColumns" runat="server" AlternateText="Select columns" /><asp:Label ID="lblWebPartOptionSelectColumns" runat="server" Text="Select columns" />
    <asp:ImageButton ID="imgRefresh" runat="server" AlternateText="Refresh" OnClick="imgRefresh_Click" /><asp:Label ID="lblRefresh" runat="server" Text="Refresh" />
    <asp:ImageButton ID="imgDeleteView" runat="server" AlternateText="Delete view" OnClick="imgDeleteView_Click" /><asp:Label ID="lblDeleteThisTrendView" runat="server" Text="Delete this view" />
</div>
