<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestPlanTree" %>
<%@ Register TagPrefix="uc" TagName="GenericTreeView" Src="~/GenericTreeView.ascx" %>
<div id="divTree" runat="server">
    <uc:GenericTreeView ID="GenericTreeView1" runat="server" WebPath="~/Services/TestPlanService.asmx" />
</div>
<asp:HiddenField ID="HidIsVersioningEnabled" runat="server" />
