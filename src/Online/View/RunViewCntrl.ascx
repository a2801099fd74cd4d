<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.RunViewCntrl" %>
<%@ Register TagPrefix="uc" TagName="GraphsControl" Src="~/Online/View/GraphsControl.ascx" %>
<telerik:RadSplitter ID="RadSplitter1" runat="server">
    <telerik:RadPane ID="paneGraphs" runat="server">
        <uc:GraphsControl ID="Graphs" runat="server" />
    </telerik:RadPane>
</telerik:RadSplitter>
