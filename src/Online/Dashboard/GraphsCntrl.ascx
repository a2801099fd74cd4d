<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.GraphsCntrl" %>
<%@ Register TagPrefix="uc" TagName="RunViewCntrl" Src="~/Online/View/RunViewCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="GraphListControl" Src="~/Online/View/GraphListControl.ascx" %>
<telerik:RadSplitter ID="graphsMainSplitter" runat="server">
    <telerik:RadPane ID="RunViewRadPane" runat="server">
        <uc:RunViewCntrl ID="RunView" runat="server" />
    </telerik:RadPane>
    <telerik:RadPane ID="bottomSlidingPane" runat="server">
        <telerik:RadSlidingZone ID="RadSlidingZone2" runat="server">
            <telerik:RadSlidingPane ID="RadSlidingPane2" runat="server" Title="Graphs">
                <uc:GraphListControl ID="GraphList" runat="server" />
            </telerik:RadSlidingPane>
            <telerik:RadSlidingPane ID="RadSlidingPaneTopology" runat="server" Title="Topology" />
            <telerik:RadSlidingPane ID="RadSlidingPaneDiagnostics" runat="server" Title="Diagnostics" />
        </telerik:RadSlidingZone>
    </telerik:RadPane>
</telerik:RadSplitter>
