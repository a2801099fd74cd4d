<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.TabOptionsControl" %>
<div id="tabOptions">
    <asp:ImageButton ID="imgAddWebParts" runat="server" OnClientClick="AddViewsToTab();return false;" /> <asp:Label ID="lblAddViewsToTab" runat="server" Text="Add views" />
    <asp:ImageButton ID="imgBtnEditTab" runat="server" OnClientClick="return false;" /> <asp:Label ID="lblTabOptionEdit" runat="server" Text="Rename" />
    <asp:ImageButton ID="imgBtnMoveLeft" runat="server" OnClick="imgBtnMoveLeftTab_Click" /> <asp:Label ID="lblMoveTabLeft" runat="server" Text="Move left" />
    <asp:ImageButton ID="imgBtnMoveRight" runat="server" OnClick="imgBtnMoveRightTab_Click" /> <asp:Label ID="lblMoveTabRight" runat="server" Text="Move right" />
    <asp:ImageButton ID="imgBtnDeleteTab" runat="server" OnClick="imgBtnDeleteTab_Click" /> <asp:Label ID="lblTabOptionDelete" runat="server" Text="Delete" />
</div>
