<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.WebPageContainer" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg" runat="server" /></asp:Panel>
<asp:Panel ID="frmPanel" runat="server"><iframe src="<%# PageUrl %>" width="100%" height="100%"></iframe></asp:Panel>
