<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.NetworkVirtualizationImportLocations" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelLocations" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblSelectTestHeader" runat="server" Text="Select a test" />
            <asp:Label ID="lblSelectTestSet" runat="server" Text="Test set:" />
            <asp:PlaceHolder ID="placeHolderSelectTestSet" runat="server" />
            <telerik:RadGrid ID="gridTests" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnNeedDataSource="GridViewControl_NeedDataSource" OnSelectedIndexChanged="GridViewControl_SelectedIndexChanged">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="Id">
                    <NoRecordsTemplate><%# GetNoRecordsMessage() %></NoRecordsTemplate>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="TestId" DataField="TestId" HeaderText="ID" />
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Test" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Label ID="lblImportedLocationsHeader" runat="server" Text="Locations to import" />
            <telerik:RadGrid ID="gridLocationsPreview" runat="server" AutoGenerateColumns="false" AllowPaging="true">
                <MasterTableView DataKeyNames="ID">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Button ID="btnOk" runat="server" Text="Import" OnClick="btnOk_OnClick" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
