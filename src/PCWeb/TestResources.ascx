<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestResources" %>
<%@ Register TagPrefix="uc" TagName="GenericTreeView" Src="~/GenericTreeView.ascx" %>
<telerik:RadSplitter ID="RadSplitterTreeVsPreview" runat="server">
    <telerik:RadPane ID="RadPaneTestPlanTree" runat="server"><uc:GenericTreeView ID="GenericTreeView1" runat="server" WebPath="~/Services/TestResourcesService.asmx" WebMethod="LoadTestResourcesNodes" /></telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBarMiddle" runat="server" />
    <telerik:RadPane ID="RadPaneTestPreview" runat="server"><div id="testResourcePreview"></div></telerik:RadPane>
</telerik:RadSplitter>
<asp:HiddenField ID="HidIsVersioningEnabled" runat="server" />
