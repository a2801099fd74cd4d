<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunStatusCntrl" %>
<asp:UpdatePanel ID="RunStatusUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:HiddenField ID="hidSelectedGroup" runat="server" />
        <asp:HiddenField ID="hidSelectedScriptId" runat="server" />
        <asp:HiddenField ID="hidSelectedLG" runat="server" />
        <asp:HiddenField ID="hidSelectedColumn" runat="server" />
        <asp:HiddenField ID="hidPageSize" runat="server" />
        <asp:HiddenField ID="hidRunStatusDataForClient" runat="server" />
        <asp:Button ID="btnPageSizeChange" runat="server" Text="Page size" OnClick="btnPageSizeChange_Click" style="display: none" />
        <asp:ImageButton ID="btnCollapse" runat="server" AlternateText="Collapse" OnClientClick="return false;" />
        <asp:ImageButton ID="btnExpand" runat="server" AlternateText="Expand" OnClientClick="return false;" />
        <telerik:RadGrid ID="RunStatusRadGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true"
            OnNeedDataSource="RunStatusRadGrid_NeedDataSource" OnItemCreated="RunStatusRadGrid_ItemCreated" OnItemDataBound="RunStatusRadGrid_ItemDataBound">
            <MasterTableView DataKeyNames="ItemName">
                <PagerTemplate><asp:PlaceHolder ID="NumericPagerPlaceHolder" runat="server" /></PagerTemplate>
                <Columns>
                <telerik:GridBoundColumn UniqueName="ItemName" DataField="ItemName" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="Down" DataField="Down" HeaderText="Down" />
                <telerik:GridBoundColumn UniqueName="Pending" DataField="Pending" HeaderText="Pending" />
                <telerik:GridBoundColumn UniqueName="Init" DataField="Init" HeaderText="Init" />
                <telerik:GridBoundColumn UniqueName="Ready" DataField="Ready" HeaderText="Ready" />
                <telerik:GridBoundColumn UniqueName="Run" DataField="Run" HeaderText="Run" />
                <telerik:GridBoundColumn UniqueName="Rendezvous" DataField="Rendezvous" HeaderText="Rendezvous" />
                <telerik:GridBoundColumn UniqueName="Passed" DataField="Passed" HeaderText="Passed" />
                <telerik:GridBoundColumn UniqueName="Failed" DataField="Failed" HeaderText="Failed" />
                <telerik:GridBoundColumn UniqueName="Error" DataField="Error" HeaderText="Error" />
                <telerik:GridBoundColumn UniqueName="GradualExiting" DataField="GradualExiting" HeaderText="GradualExiting" />
                <telerik:GridBoundColumn UniqueName="Exiting" DataField="Exiting" HeaderText="Exiting" />
                <telerik:GridBoundColumn UniqueName="Stopped" DataField="Stopped" HeaderText="Stopped" />
                <telerik:GridBoundColumn UniqueName="Paused" DataField="Paused" HeaderText="Paused" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </ContentTemplate>
</asp:UpdatePanel>
