<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/DialogAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.PreStartRun" %>
<%@ Register TagPrefix="uc" TagName="TestSetsTree" Src="~/PCWeb/TestSetTree.ascx" %>
<asp:Content ContentPlaceHolderID="DialogContent" runat="server">
    <asp:Label ID="lblDescription" runat="server" />
    <telerik:RadToolBar ID="TestInstanceToolBar" runat="server" OnButtonClick="OnToolbarButtonClick">
        <Items>
            <telerik:RadToolBarButton CommandName="Assign" Text="Assign to test set" />
            <telerik:RadToolBarButton CommandName="Delete" Text="Delete" PostBack="false" />
        </Items>
    </telerik:RadToolBar>
    <div id="divTestSetTree" runat="server">
        <uc:TestSetsTree ID="TestSetTreeControl" runat="server" />
    </div>
    <div id="divTestInstancesGrid" runat="server">
        <telerik:RadGrid ID="gridTestInstances" runat="server" AutoGenerateColumns="false" OnNeedDataSource="gridTestInstances_NeedDataSource">
            <MasterTableView DataKeyNames="Id">
                <Columns>
                    <telerik:GridBoundColumn DataField="Id" HeaderText="ID" UniqueName="Id" />
                    <telerik:GridBoundColumn DataField="TestSetName" HeaderText="Test set" UniqueName="TestSetName" />
                    <telerik:GridBoundColumn DataField="TestInstanceFullPath" HeaderText="Path" UniqueName="TestInstanceFullPath" />
                    <telerik:GridBoundColumn DataField="Responsible" HeaderText="Responsible" UniqueName="Responsible" />
                </Columns>
            </MasterTableView>
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
        </telerik:RadGrid>
    </div>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:HiddenField ID="HidSelectedTestSetId" runat="server" />
    <asp:HiddenField ID="HidSelectedTestInstanceId" runat="server" />
    <asp:HiddenField ID="HidSelectedTestId" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="DialogActions" runat="server">
    <asp:Button ID="btnRun" runat="server" Text="Run" OnClientClick="return runSelectedInstance();" />
    <asp:Button ID="btnAssign" runat="server" Text="Assign" OnClick="btnAssign_Click" />
    <asp:Button ID="btnAssignAndRun" runat="server" Text="Assign and Run" OnClick="btnAssignAndRun_Click" />
</asp:Content>
