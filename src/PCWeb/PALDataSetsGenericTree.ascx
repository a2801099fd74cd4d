<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALDataSetsGenericTree" %>
<%@ Register TagPrefix="uc" TagName="GenericTreeView" Src="~/GenericTreeView.ascx" %>
<div id="divTree" runat="server"><uc:GenericTreeView ID="GenericTreeView1" runat="server" WebPath="~/Services/PALDatasetsService.asmx" /></div>
