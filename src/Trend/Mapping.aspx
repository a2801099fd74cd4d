<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.Mapping" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="rms" runat="server" />
    <asp:HiddenField ID="AddNewDummyControl" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="MPEAddNew" runat="server" TargetControlID="AddNewDummyControl" PopupControlID="PanelAddNewControl" />
    <asp:Panel ID="PanelAddNewControl" runat="server" Style="display:none">
        <asp:Label ID="lblCreateTitle" runat="server" Text="New mapping" />
        <asp:UpdatePanel ID="UpdatePanelAddNewControl" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <asp:TextBox ID="txtMappingName" runat="server" MaxLength="30" />
                <asp:TextBox ID="txtMappingDescription" runat="server" />
                <telerik:RadComboBox ID="listMappingDataType" runat="server">
                    <Items>
                        <telerik:RadComboBoxItem Text="Transaction" Value="Transaction" />
                        <telerik:RadComboBoxItem Text="Monitor" Value="Monitor" />
                        <telerik:RadComboBoxItem Text="Other" Value="Other" />
                    </Items>
                </telerik:RadComboBox>
                <asp:Label ID="txtMessages" runat="server" />
                <asp:RequiredFieldValidator ID="VRFMapName" runat="server" ControlToValidate="txtMappingName" ValidationGroup="AddNew" Display="Dynamic" ErrorMessage="Enter a name" />
                <asp:RegularExpressionValidator ID="VRFMapName2" runat="server" ControlToValidate="txtMappingName" ValidationGroup="AddNew" Display="Dynamic" ValidationExpression="[^&lt;&gt;]*" ErrorMessage="The name is not valid" />
                <asp:Button ID="btnAdd" runat="server" Text="Add" ValidationGroup="AddNew" OnClick="btnAdd_Click" />
                <asp:Button ID="btnClear" runat="server" Text="Clear" CausesValidation="false" OnClientClick="return false;" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="return false;" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton ID="btnCreateNew" CommandName="CreateNew" Text="New" PostBack="false" />
                    <telerik:RadToolBarButton ID="btnDuplicate" CommandName="Duplicate" Text="Duplicate" PostBack="false" />
                    <telerik:RadToolBarButton ID="btnDelete" CommandName="DeleteMapping" Text="Delete" />
                    <telerik:RadToolBarButton ID="btnRefreshMapping" CommandName="Refresh" Text="Refresh" />
                </Items>
            </telerik:RadToolBar>
            <asp:ImageButton ID="btnRefresh" runat="server" Style="display:none" OnClick="btnRefresh_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelGrid" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn DataField="ID" HeaderText="ID" />
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn DataField="Description" HeaderText="Description" />
                        <telerik:GridBoundColumn DataField="Type" HeaderText="Type" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:HiddenField ID="hidJsonCode" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelTrendInfo" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblTrendReportInformationTitle" runat="server" Text="Mapping information" />
            <asp:Label ID="lblTrendName" runat="server" Text="Name:" /><asp:TextBox ID="txtName" runat="server" MaxLength="30" />
            <asp:Label ID="lblTextDescription" runat="server" Text="Description:" /><asp:TextBox ID="txtDescription" runat="server" />
            <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" />
            <ajaxToolkit:FilteredTextBoxExtender ID="filterDescription" runat="server" TargetControlID="txtDescription" />
            <asp:Label ID="lblDataType" runat="server" Text="Data type:" />
            <telerik:RadComboBox ID="listDataType" runat="server" OnSelectedIndexChanged="listDataType_SelectedIndexChanged">
                <Items>
                    <telerik:RadComboBoxItem Text="Transaction" Value="Transaction" />
                    <telerik:RadComboBoxItem Text="Monitor" Value="Monitor" />
                    <telerik:RadComboBoxItem Text="Other" Value="Other" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblDetails" runat="server" />
            <asp:Button ID="btnSaveChanges" runat="server" Text="Save" OnClick="btnSaveEdit_Click" />
            <asp:Button ID="btnResetChanges" runat="server" Text="Restore" CausesValidation="false" OnClick="btnRestore_Click" />
            <asp:Button ID="btnClose" runat="server" Text="Close" CausesValidation="false" OnClientClick="GetRadWindow().Close();return false;" />
            <asp:HiddenField ID="HidTrendRunId" runat="server" />
            <asp:HiddenField ID="HidIsChangeWasMade" runat="server" />
            <asp:HiddenField ID="HidMappingData" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="HidClientWidth" runat="server" Value="1000" />
    <asp:HiddenField ID="HidClientHeigth" runat="server" Value="700" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
