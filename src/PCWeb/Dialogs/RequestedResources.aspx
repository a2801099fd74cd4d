<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.RequestedResources" Title="Requested Resources" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTotalVusersTitle" runat="server" Text="Total Vusers:" />
    <asp:Label ID="lblTotalVusers" runat="server" />
    <asp:Label ID="lblTotalHostsNumberTitle" runat="server" Text="Total hosts:" />
    <asp:Label ID="lblTotalHostsNumber" runat="server" />
    <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn HeaderText="Host" UniqueName="Host">
                    <ItemTemplate><%# Container.DataItem %></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
