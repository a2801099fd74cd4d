<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.VusersContextMenuCntrl" %>
<asp:ImageButton ID="imgRunStatusCellOptionsDropDown" runat="server" AlternateText="Options" OnClientClick="return false;" />
<asp:Panel ID="pnlRunStatusCellOptionsPanel" runat="server">
    <asp:Image ID="Img1" runat="server" /><asp:Image ID="Img2" runat="server" /><asp:Image ID="Img3" runat="server" />
    <asp:Image ID="ImgtdInit" runat="server" /> Initialize <asp:TextBox ID="txtInit" runat="server" />
    <asp:Image ID="ImgtdRun" runat="server" /> Run <asp:TextBox ID="txtRun" runat="server" />
    <asp:Image ID="ImgtdPause" runat="server" /> Pause <asp:TextBox ID="txtPause" runat="server" />
    <asp:Image ID="ImgtdGradualStop" runat="server" /> Gradual stop <asp:TextBox ID="txtGradualStop" runat="server" />
    <asp:Image ID="ImgtdStop" runat="server" /> Stop <asp:TextBox ID="txtStop" runat="server" />
    <asp:Image ID="ImgtdReset" runat="server" /> Reset <asp:TextBox ID="txtReset" runat="server" />
    <asp:HiddenField ID="hidSelectedAction" runat="server" />
    <site:AuthorizationButton ID="btnStateActionsOK" runat="server" Text="OK" OnClick="OnBtnStateActionsOK_Click" />
    <asp:Button ID="btnStateActionsCancel" runat="server" Text="Cancel" OnClientClick="return false;" />
    <asp:Button ID="btnCloseRunStatusCellOptionsPanel" runat="server" Text="Close" OnClientClick="return false;" />
</asp:Panel>
