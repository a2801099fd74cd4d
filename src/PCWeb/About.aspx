<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.About" %>
<!DOCTYPE html>
<html><head runat="server"><title>About</title></head><body><form id="form1" runat="server">
<asp:Image ID="btnMasthead_hp_logo" runat="server" AlternateText="" /><asp:Label ID="lblMyPC" runat="server" Text="Performance Center" /><asp:Label ID="lblBuild" runat="server" />
</form></body></html>
