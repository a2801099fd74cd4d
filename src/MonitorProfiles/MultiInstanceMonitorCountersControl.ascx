<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.MultiInstanceMonitorCountersControl" %>
<asp:UpdatePanel ID="UpdatePanelMonitorProperties" runat="server">
    <ContentTemplate>
        <asp:Panel ID="PanelAvailableCounters" runat="server">
            <asp:Label ID="LabelObjects" runat="server" Text="Object" />
            <telerik:RadComboBox ID="RadComboBoxObjects" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RadComboBoxObjects_SelectedIndexChanged" />
            <asp:UpdatePanel ID="UpdatePanelAvailableCounters" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadGrid ID="RadGridInstances" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
                        OnNeedDataSource="RadGridInstances_NeedDataSource" OnItemDataBound="RadGridInstances_ItemDataBound">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="Instance">
                            <Columns><telerik:GridBoundColumn UniqueName="Instance" DataField="Instance" HeaderText="Instances" /></Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                    <telerik:RadGrid ID="RadGridCounters" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
                        OnNeedDataSource="RadGridCounters_NeedDataSource" OnItemDataBound="RadGridCounters_ItemDataBound">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="Counter">
                            <Columns><telerik:GridBoundColumn UniqueName="Counter" DataField="Counter" HeaderText="Counters" /></Columns>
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
                    <telerik:RadGrid ID="RadGridSelectedCounters" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
                        OnNeedDataSource="RadGridSelectedCounters_NeedDataSource" OnItemDataBound="RadGridSelectedCounters_ItemDataBound">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="ID">
                            <Columns>
                                <telerik:GridBoundColumn UniqueName="Object" DataField="Object" HeaderText="Object" />
                                <telerik:GridBoundColumn UniqueName="Instance" DataField="Instance" HeaderText="Instance" />
                                <telerik:GridBoundColumn UniqueName="Counter" DataField="Counter" HeaderText="Counter" />
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
