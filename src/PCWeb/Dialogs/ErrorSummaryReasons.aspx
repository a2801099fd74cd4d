<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.ErrorSummaryReasons" Title="Errors" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Level" HeaderText="Level" UniqueName="Level" />
                <telerik:GridBoundColumn DataField="Reason" HeaderText="Reason" UniqueName="Reason" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
