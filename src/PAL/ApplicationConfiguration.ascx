<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationConfiguration1" %>
<%@ Register TagPrefix="uc" TagName="ApplicationStructureTree" Src="~/PAL/ApplicationStructureTree.ascx" %>
<div id="divMain" runat="server">
    <uc:ApplicationStructureTree ID="ApplicationStructureTree" runat="server" />
</div>
<div id="divErr" runat="server" style="display:none">
    <asp:Label ID="lblErr" runat="server" />
</div>
