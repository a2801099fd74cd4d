<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.MeasurementsGroupingControl" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnGroupingToolbarButtonClick">
            <Items>
                <telerik:RadToolBarButton CommandName="New" Text="New group" />
                <telerik:RadToolBarButton CommandName="Delete" Text="Delete" />
            </Items>
        </telerik:RadToolBar>
        <telerik:RadGrid ID="groupingList" runat="server" AutoGenerateColumns="false" OnItemCommand="RadGrid_ItemCommand">
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="Regex" HeaderText="">
                        <ItemTemplate><%# SetRegexIcon(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Group" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <div id="tblErr" runat="server" style="display:none"><asp:Label ID="lblErr" runat="server" /></div>
        <asp:Label ID="lblGroupDetails" runat="server" Text="Group name:" CssClass="SectionHeader" />
        <telerik:RadTextBox ID="txtName" runat="server" MaxLength="100" />
        <table>
            <tr>
                <td>
                    <asp:Label ID="lblAllMeasurements" runat="server" Text="All measurements" /><br />
                    <telerik:RadTextBox ID="txtFilter" runat="server" />
                    <telerik:RadButton ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
                    <asp:CheckBox ID="chkRegex" runat="server" AutoPostBack="true" OnCheckedChanged="chkRegex_CheckedChanged" Text="Group by the expression" />
                    <asp:Label ID="lblRegex" runat="server" /><br />
                    <telerik:RadListBox ID="RadListBoxAllMeasurements" runat="server" Height="250px" Width="250px" SelectionMode="Multiple"
                        AllowTransfer="true" TransferToID="RadListBoxGroupedMeasurements" />
                </td>
                <td>
                    <asp:Label ID="lblMeasurementsInGroup" runat="server" Text="Measurements in the group" /><br />
                    <telerik:RadListBox ID="RadListBoxGroupedMeasurements" runat="server" Height="250px" Width="250px" SelectionMode="Multiple" />
                </td>
            </tr>
        </table>
        <asp:HiddenField ID="hidChosenGroupName" runat="server" />
        <asp:HiddenField ID="hidGroupsInMappings" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanelMsgs" runat="server">
    <ContentTemplate><asp:Label ID="lblMessages" runat="server" /></ContentTemplate>
</asp:UpdatePanel>
