<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.MonitorProfileContent" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePaneTitle" runat="server">
        <ContentTemplate><asp:Label ID="LblMonitorProfileContentTitle" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelToolbar" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="RadToolbarMonProfile" runat="server" OnButtonClick="RadToolbarMonProfile_ButtonClick">
                <Items>
                    <site:AuthorizationToolBarButton ID="tbrBtnNew" runat="server" CommandName="new" Text="New" PostBack="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnEdit" runat="server" CommandName="edit" Text="Edit" PostBack="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnDelete" runat="server" CommandName="delete" Text="Delete" PostBack="false" />
                    <telerik:RadToolBarButton ID="tbrBtnRefresh" runat="server" CommandName="refresh" Text="Refresh" />
                    <site:AuthorizationToolBarButton ID="tbrBtnCopy" runat="server" CommandName="copy" Text="Copy" PostBack="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnCheckout" runat="server" CommandName="CheckOut" Text="Check Out" PostBack="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnCheckin" runat="server" CommandName="CheckIn" Text="Check In" PostBack="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnUndoCheckout" runat="server" CommandName="UndoCheckOut" Text="Undo Check Out" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="BtnSaveProfile" runat="server" Text="Save" OnClick="BtnSaveProfile_Click" style="display:none" />
    <asp:Button ID="BtnCancelUpdate" runat="server" Text="Cancel" OnClick="BtnCancelUpdate_Click" style="display:none" />
    <asp:Button ID="BtnDeleteConfirmed" runat="server" Text="Delete" OnClick="BtnDeleteConfirmed_Click" style="display:none" />
    <asp:UpdatePanel ID="UpdatePanelMonProfileMonitors" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="RadGridMonProfileMonitors" runat="server" AutoGenerateColumns="false" AllowFilteringByColumn="true"
                OnNeedDataSource="RadGridMonProfileMonitors_NeedDataSource" OnItemCommand="RadGridMonProfileMonitors_ItemCommand"
                OnItemCreated="RadGridMonProfileMonitors_ItemCreated" OnPreRender="RadGridMonProfileMonitors_PreRender">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="ID,MonitorIdHdn,MonitorTechIdHdn,MonitorTechNameHdn,ServerHdn,RecordType,HelpTopicID">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Monitor" DataField="Monitor" HeaderText="Monitor" />
                        <telerik:GridBoundColumn UniqueName="Server" DataField="Server" HeaderText="Server" />
                        <telerik:GridBoundColumn UniqueName="Counter" DataField="Counter" HeaderText="Counter" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblRelatedTests" runat="server" Text="Related tests" />
    <telerik:RadGrid ID="RelatedTestsGrid" runat="server" AutoGenerateColumns="false" OnItemDataBound="RelatedTestsGrid_ItemDataBound">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Id" HeaderText="ID"><ItemTemplate><asp:HyperLink ID="lnkTestId" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <div id="MonProfBtnDiv" runat="server" style="display:none">
        <asp:Button ID="BtnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" style="display:none" />
    </div>
    <asp:HiddenField ID="HiddenFieldProfileId" runat="server" />
    <asp:HiddenField ID="HiddenFieldProfileName" runat="server" />
    <asp:HiddenField ID="HiddenFieldIsReadOnlyMode" runat="server" />
    <telerik:RadWindowManager ID="MonitorProfileWindowManager" runat="server" />
</asp:Content>
