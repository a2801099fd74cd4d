<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.PALPlanTree" %>
<%@ Register TagPrefix="uc" TagName="PALDataSetsGenericTree" Src="~/PCWeb/PALDataSetsGenericTree.ascx" %>
<div id="divPlanTree" runat="server"><uc:PALDataSetsGenericTree ID="PALDataSetsTreeControl" runat="server" /></div>
