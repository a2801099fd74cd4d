<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.RTS.RTSettingsTabDataInfo" %>
<h3><asp:Label ID="lblTitle" runat="server" /></h3>
<asp:PlaceHolder ID="PlaceHolder1" runat="server" />
