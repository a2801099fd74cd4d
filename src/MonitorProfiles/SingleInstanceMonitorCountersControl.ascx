<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.SingleInstanceMonitorCountersControl" %>
<asp:UpdatePanel ID="UpdatePanelSingleInstanceMonitorsProperties" runat="server">
    <ContentTemplate>
        <asp:Panel ID="PanelAvailableCounters" runat="server">
            <asp:UpdatePanel ID="UpdatePanelAvailableCounters" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadGrid ID="RadGridCounters" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
                        OnNeedDataSource="RadGridCounters_NeedDataSource" OnItemDataBound="RadGridCounters_ItemDataBound">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="ID,Counter,PresentationName">
                            <Columns><telerik:GridBoundColumn UniqueName="Counter" DataField="Counter" HeaderText="Available counters" /></Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
        <asp:ImageButton ID="ImgBtnAdd" runat="server" AlternateText="Add" ImageUrl="~/Images/blank.gif" OnClick="ImgBtnAdd_Click" />
        <asp:ImageButton ID="ImgBtnRemove" runat="server" AlternateText="Remove" ImageUrl="~/Images/blank.gif" OnClick="ImgBtnRemove_Click" />
        <asp:Panel ID="PanelSelectedCounters" runat="server">
            <asp:UpdatePanel ID="UpdatePanelSelectedCounters" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadGrid ID="RadGridSelectedCounters" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="RadGridSelectedCounters_NeedDataSource">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="ID">
                            <Columns><telerik:GridBoundColumn UniqueName="Counter" DataField="Counter" HeaderText="Selected counters" /></Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
