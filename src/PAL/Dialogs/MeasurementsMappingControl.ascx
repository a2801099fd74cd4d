<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.MeasurementsMappingControl" %>
<asp:UpdatePanel ID="UpdatePanelMapping" runat="server">
    <ContentTemplate>
        <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnMappingToolbarButtonClick">
            <Items>
                <telerik:RadToolBarButton CommandName="NewMapping" Text="New" />
                <telerik:RadToolBarButton CommandName="Duplicate" Text="Duplicate" />
                <telerik:RadToolBarButton CommandName="Delete" Text="Delete" />
                <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
            </Items>
        </telerik:RadToolBar>
        <telerik:RadGrid ID="mappingList" runat="server" AutoGenerateColumns="false">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn UniqueName="Id" DataField="Id" HeaderText="ID" />
                    <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                    <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Label ID="lblTitle" runat="server" Text="Mapping" CssClass="SectionHeader" />
        <table>
            <tr>
                <td><asp:Label ID="lblName" runat="server" Text="Name:" /></td>
                <td><asp:TextBox ID="txtName" runat="server" MaxLength="100" Enabled="false" />
                    <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblDesc" runat="server" Text="Description:" /></td>
                <td><asp:TextBox ID="txtDesc" runat="server" MaxLength="500" Enabled="false" />
                    <ajaxToolkit:FilteredTextBoxExtender ID="filterDesc" runat="server" TargetControlID="txtDesc" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblMonitoredHostsMapping" runat="server" Text="Monitored hosts mapping:" /></td>
                <td><asp:DropDownList ID="ddlMonitoredHostsMapping" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMonitoredHostsMapping_IndexChanged" /></td>
            </tr>
        </table>
        <asp:Label ID="lblDetailes" runat="server" Text="What each report item calls it" />
        <telerik:RadGrid ID="mappingDetails" runat="server" AutoGenerateColumns="false" OnItemCommand="mappingDetailsRadGrid_ItemCommand">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn UniqueName="ReportItemId" DataField="ReportItemId" HeaderText="Item" />
                    <telerik:GridBoundColumn UniqueName="ReportItemType" DataField="ReportItemType" HeaderText="Type" />
                    <telerik:GridTemplateColumn UniqueName="MappingItemName" HeaderText="Name">
                        <ItemTemplate>
                            <asp:Image ID="imgItem" runat="server" ImageUrl="~/Images/blank.gif" />
                            <asp:Label ID="lblItemName" runat="server" />
                        </ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:HiddenField ID="hidMappingItems" runat="server" />
        <asp:HiddenField ID="hidChosenItems" runat="server" />
        <asp:HiddenField ID="hidCurrentSelectedValue" runat="server" />
        <asp:HiddenField ID="hidRowSelect" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanelMsg" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Label ID="lblMessagesTitle" runat="server" Text="Messages:" />
        <asp:Label ID="lblNote" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanelButtons" runat="server">
    <ContentTemplate>
        <div id="divActionsPane" runat="server" class="DialogButtons">
            <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Close" OnClick="btnClose_Click" />
        </div>
    </ContentTemplate>
</asp:UpdatePanel>
