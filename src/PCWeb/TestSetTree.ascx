<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestSetsTree" %>
<%@ Register TagPrefix="uc" TagName="GenericTreeView" Src="~/GenericTreeView.ascx" %>
<uc:GenericTreeView ID="GenericTreeView1" runat="server" WebPath="~/Services/TestPlanService.asmx" WebMethod="LoadTestLabNodes" />
