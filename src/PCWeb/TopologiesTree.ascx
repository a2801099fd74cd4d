<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TopologiesTree" %>
<%@ Register TagPrefix="uc" TagName="GenericTreeView" Src="~/GenericTreeView.ascx" %>
<div id="divTree" runat="server"><uc:GenericTreeView ID="GenericTreeView1" runat="server" WebPath="~/Services/TopologiesService.asmx" WebMethod="LoadTopologiesTreeNodes" /></div>
<asp:HiddenField ID="HidIsVersioningEnabled" runat="server" />
