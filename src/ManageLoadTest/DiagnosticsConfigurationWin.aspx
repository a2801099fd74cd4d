<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsConfigurationWin" %>
<%@ Register TagPrefix="uc" TagName="Oracle11IServer" Src="~/ManageLoadTest/DiagnosticsControls/Oracle11IServerControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiebelServer" Src="~/ManageLoadTest/DiagnosticsControls/SiebelServerControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiebelTables" Src="~/ManageLoadTest/DiagnosticsControls/SiebelTablesControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTitle" runat="server" />
    <asp:Label ID="lblMediatorTitle" runat="server" Text="Mediator" />
    <asp:UpdatePanel ID="DetailsUpdatePanel" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblMediatorNameTitle" runat="server" Text="Mediator name:" />
            <asp:DropDownList ID="ddlMediatorList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMediatorList_SelectedIndexChanged" />
            <asp:Button ID="btnTestMediator" runat="server" Text="Test" CausesValidation="false" OnClick="btnTestMediator_Click" />
            <asp:Label ID="lblTestMediatorMes" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelToolbar" runat="server">
        <ContentTemplate>
            <asp:Button ID="HiddenButton" runat="server" style="display:none" CausesValidation="false" />
            <ajaxToolkit:ModalPopupExtender ID="ModalPopupServer" runat="server" TargetControlID="HiddenButton" />
            <asp:Button ID="AddHiddenButton" runat="server" Text="Add" CausesValidation="false" OnClick="OnAddHiddenButtonClick" />
            <asp:Button ID="EditHiddenButton" runat="server" Text="Edit" CausesValidation="false" OnClick="OnEditHiddenButtonClick" />
            <asp:Button ID="DeleteHiddenButton" runat="server" Text="Delete" CausesValidation="false" OnClick="OnDeleteHiddenButtonClick" />
            <telerik:RadToolBar ID="RadToolBar" runat="server">
                <Items>
                    <telerik:RadToolBarButton ID="toolAddServer" runat="server" Text="Add server" PostBack="false" />
                    <telerik:RadToolBarButton ID="toolEditServer" runat="server" Text="Edit server" PostBack="false" />
                    <telerik:RadToolBarButton ID="toolDeleteServer" runat="server" Text="Delete server" PostBack="false" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="PanelOracleServer" runat="server">
        <asp:UpdatePanel ID="updatePanelOracleServer" runat="server"><ContentTemplate><uc:Oracle11IServer ID="OracleI11Server" runat="server" /></ContentTemplate></asp:UpdatePanel>
    </asp:Panel>
    <asp:Panel ID="PanelSiebelServer" runat="server">
        <asp:UpdatePanel ID="updatePanelSiebel" runat="server"><ContentTemplate><uc:SiebelServer ID="SiebelServer" runat="server" /></ContentTemplate></asp:UpdatePanel>
    </asp:Panel>
    <asp:Panel ID="PanelSiebelDBServer" runat="server">
        <asp:UpdatePanel ID="updatePanelSiebelDBServer" runat="server"><ContentTemplate><uc:SiebelTables ID="SiebelServerDB" runat="server" /></ContentTemplate></asp:UpdatePanel>
    </asp:Panel>
    <asp:UpdatePanel ID="UpdatePanelDiagnosticsServers" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="RadGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="ServersRadGrid_NeedDataSource" OnItemDataBound="RadGrid_ItemDataBound">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="ServerName" DataField="ServerName" HeaderText="Server" />
                        <telerik:GridBoundColumn UniqueName="ServerPlatformType" DataField="Platform" HeaderText="Platform" />
                        <telerik:GridBoundColumn UniqueName="Username" DataField="Username" HeaderText="User" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="Panel1" runat="server">
        <asp:Button ID="btnOk" runat="server" Text="OK" CausesValidation="false" OnClick="btnOk_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
        <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    </asp:Panel>
</asp:Content>
