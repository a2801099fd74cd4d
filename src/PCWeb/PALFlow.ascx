<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALFlow" %>
<asp:Table ID="tblFlow" runat="server" />
<asp:Label ID="lblFlowInfo" runat="server" />
