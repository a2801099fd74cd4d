<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Templates.DragableFrame" %>
<asp:PlaceHolder ID="DragableFrameAndScript" runat="server">
    <asp:Image ID="Image1" runat="server" ImageUrl="~/Images/blank.gif" />
</asp:PlaceHolder>
