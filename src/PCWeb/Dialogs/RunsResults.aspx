<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.RunsResults" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server">
                <Items>
                    <telerik:RadToolBarButton CommandName="Download" Text="Download" PostBack="false" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
                <MasterTableView DataKeyNames="Id">
                    <Columns>
                        <telerik:GridBoundColumn DataField="Id" HeaderText="ID" UniqueName="Id" />
                        <telerik:GridTemplateColumn HeaderText="Type" UniqueName="TypeIcon">
                            <ItemTemplate><img src="<%# SetResultTypeIcon(Container.DataItem) %>" alt="" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                        <telerik:GridBoundColumn DataField="Type" HeaderText="Type" UniqueName="Type" />
                        <telerik:GridBoundColumn DataField="Size" HeaderText="Size" UniqueName="Size" />
                    </Columns>
                </MasterTableView>
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
